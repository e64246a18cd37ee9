// Stand-in for the Unity Ads service (UnityEngine.Advertisements). No ad network is reached and no
// video plays: once initialized, a shown ad counts as watched to its end; before that it fails.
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
        public static bool isInitialized { get; private set; }

        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            showOptions.resultCallback(isInitialized ? ShowResult.Finished : ShowResult.Failed);
        }

        internal static void Reset()
        {
            isInitialized = false;
        }
    }
}
