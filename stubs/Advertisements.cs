// Stands in for Unity Ads: an ad is ready while the network is reachable, and showing one answers
// at once with the result a test has chosen.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // The result every Show answers with; a test sets it.
        public static ShowResult NextResult = ShowResult.Finished;

        // The placement id of the latest Show, or null before the first one.
        public static string LastPlacementId;

        public static bool IsReady()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            LastPlacementId = placementId;
            if (options != null && options.resultCallback != null)
                options.resultCallback(NextResult);
        }
    }
}
