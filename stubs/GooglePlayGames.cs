// Stands in for the Google Play Games plug-in (sign-in, leaderboard and achievement reports):
// a platform that signs in while the network is reachable and records what is reported to it.
// Also the two plug-in types that src/ names but never uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        readonly LocalUser user = new LocalUser();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        // The platform made by the latest Activate, or null before the first one.
        public static PlayGamesPlatform Instance { get; private set; }

        // Makes a new platform (signed out, nothing recorded) and sets it as Social.Active.
        public static PlayGamesPlatform Activate()
        {
            PlayGamesPlatform platform = new PlayGamesPlatform();
            Instance = platform;
            Social.Active = platform;
            return platform;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        // Best score per leaderboard id, from reports made while signed in.
        public IDictionary<string, long> Scores
        {
            get { return scores; }
        }

        // Highest progress per achievement id, from reports made while signed in.
        public IDictionary<string, double> Progress
        {
            get { return progress; }
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated && board != null;
            if (ok)
            {
                long best;
                if (!scores.TryGetValue(board, out best) || score > best)
                    scores[board] = score;
            }
            if (callback != null)
                callback(ok);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = user.authenticated && achievementID != null;
            if (ok)
            {
                double best;
                if (!this.progress.TryGetValue(achievementID, out best) || progress > best)
                    this.progress[achievementID] = progress;
            }
            if (callback != null)
                callback(ok);
        }

        public void ShowLeaderboardUI()
        {
            Print("Leaderboard", scores);
        }

        public void ShowAchievementsUI()
        {
            Print("Achievements", progress);
        }

        static void Print<T>(string screen, IDictionary<string, T> records) where T : IFormattable
        {
            List<string> ids = new List<string>(records.Keys);
            ids.Sort(StringComparer.Ordinal);
            if (ids.Count == 0)
                Debug.Log(screen + ": (empty)");
            foreach (string id in ids)
                Debug.Log(screen + ": " + id + "=" + records[id].ToString(null, CultureInfo.InvariantCulture));
        }

        // Sign-in succeeds while the network is reachable; a failed attempt leaves the state as
        // it was.
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            // Answers on the next frame, as a sign-in service answers after the call returns.
            public void Authenticate(Action<bool> callback)
            {
                Host.NextFrame(() =>
                {
                    bool ok = Application.internetReachability != NetworkReachability.NotReachable;
                    if (ok)
                        authenticated = true;
                    if (callback != null)
                        callback(ok);
                });
            }
        }
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }
}
