/*
 * Wraps Play Games sign-in and Unity's Social API for a leaderboard and achievements. Start
 * activates the platform and tries to sign in. The show methods need network reachability and then
 * either open the UI at once or sign in first, passing a callback that opens the UI only on
 * success. The loading wheel is turned on when authentication starts, and each callback turns it
 * off. Score and achievement reports go out only when the user is already signed in; otherwise
 * they are dropped without notice.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public enum SocialService
{
    GooglePlay
};

public class Ranking : MonoBehaviour
{
    private SocialService socialService;

    public GameObject loadingWheel;

    public SocialService foriOS;
    public SocialService forAndroid;

    public AudioClip buttonSFX;

    #region Google Social Game Service

    public void InitializeSocialFeature()
    {
        // Activate makes Play Games the platform behind Unity's Social API, so it has to run
        // before the Authenticate call in LoginSocialFeature.
        PlayGamesPlatform.Activate();
        LoginSocialFeature();
    }

    
    public void LoginSocialFeature()
    {
        if (!Social.localUser.authenticated)
        {
            // A non-null buttonSFX needs a SoundManager that has already run Awake, because
            // PlaySfx reads its static instance.
            SoundManager.PlaySfx(buttonSFX, 1);
            Social.localUser.Authenticate(LoginCallBackSocialFeature);
            loadingWheel.SetActive(true);
        }
    }
    #endregion

    /// <summary>
    /// "__Internal" binds to a native function linked into the app itself, which is the Unity
    /// convention for iOS plugins.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "_ReportAchievement")]
    static extern void _ReportAchievement(string achievementID, float progress);

    /// <summary>
    /// UpdateScore sends scores to this leaderboard ID.
    /// </summary>
    private string leaderID = "CgkI4bvpy_kBEAIQAQ";

    //google play leaderboard API
    public void LoginFromLeaderBoard()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(LoginCalBackFromLeaderBoard);
            loadingWheel.SetActive(true);
        }
    }

    public void LoginFromAchievement()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(LoginCalBackFromAchievement);
            loadingWheel.SetActive(true);
        }
    }

    /// <summary>
    /// The result is ignored, so a failed sign-in only hides the wheel and is not retried.
    /// </summary>
    public void LoginCallBackSocialFeature(bool result)
    {
        loadingWheel.SetActive(false);
    }

    /// <summary>
    /// Only a successful sign-in opens the UI; the loading wheel hides whatever the result.
    /// </summary>
    public void LoginCalBackFromLeaderBoard(bool result)
    {
        if (result)
        {
            Social.ShowLeaderboardUI();
        }
        loadingWheel.SetActive(false);
    }

    public void LoginCalBackFromAchievement(bool result)
    {
        if (result)
        {
            Social.ShowAchievementsUI();
        }
        loadingWheel.SetActive(false);
    }

    public void UpdateScore(int score)
    {
        if (Social.localUser.authenticated)
        {
            // The outcome is only logged and a failed report is not retried.
            Social.ReportScore(score, leaderID, (bool success) =>
            {
                Debug.Log(success ? "Reported score successfully" : "Failed to report score");
            });
        }
    }

    public void ShowLeaderBoard()
    {
        // With no network the call does nothing and shows no message.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            //first check login status
            if (!Social.localUser.authenticated)
            {
                LoginFromLeaderBoard();
            }
            else
            {
                Social.ShowLeaderboardUI();
            }
        }
    }

    public void UpdateAchievement(string achieveID)
    {
        if (Social.localUser.authenticated)
        {
            // Social progress runs from 0 to 100, so 100 reports the achievement as fully
            // unlocked.
            Social.ReportProgress(achieveID, 100.0f, (bool success) =>
            {
                Debug.Log(success ? "Reported Achievement successfully" : "Failed to report Achievement");
            });
        }
    }

    public void ShowAchievement()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            //first check login status
            if (!Social.localUser.authenticated)
            {
                LoginFromAchievement();
            }
            else
            {
                Social.ShowAchievementsUI();
            }
        }
    }

    void Start()
    {
        // Tries to sign in as soon as the scene starts. That also plays the click sound, so
        // SoundManager must already be set up.
        InitializeSocialFeature();
    }
}
