// Stand-in for Unity Ads: supported and ready; Show hands its result (Finished unless a test sets
// another) to the result callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        /// <summary>What the next ads report; a test may set another result.</summary>
        public static ShowResult NextResult = ShowResult.Finished;

        public static bool isSupported { get { return true; } }

        public static bool isReady() { return true; }

        public static void Show(string zoneId, ShowOptions options)
        {
            Host.Print("[ads] show " + (zoneId ?? "default") + " -> " + NextResult);
            if (options != null && options.resultCallback != null) options.resultCallback(NextResult);
        }
    }
}
