// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad is ever ready, and Show reports
// ShowResult.Failed through ShowOptions.resultCallback on the next frame. Only a test's own call to
// AdvertisementTestHook.SetAds may make ads ready and choose another result.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) => AdvertisementTestHook.s_Ready;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = AdvertisementTestHook.s_Ready ? AdvertisementTestHook.s_Result : ShowResult.Failed;
            Action<ShowResult> callback = showOptions?.resultCallback;
            if (callback == null) return;
            AsyncOperation op = new AsyncOperation();
            op.completed += _ => callback(result);
            EngineLoop.CompleteNextFrame(op);
        }
    }

    /// <summary>Test hook: only a test calls this. No key, setting, variable or file reaches it.</summary>
    public static class AdvertisementTestHook
    {
        internal static bool s_Ready;
        internal static ShowResult s_Result = ShowResult.Failed;

        static AdvertisementTestHook()
        {
            EngineLoop.OnReset += () => { s_Ready = false; s_Result = ShowResult.Failed; };
        }

        /// <summary>Test hook: makes every placement ready (or not) and sets what Show reports.</summary>
        public static void SetAds(bool ready, ShowResult result)
        {
            s_Ready = ready;
            s_Result = result;
        }
    }
}
