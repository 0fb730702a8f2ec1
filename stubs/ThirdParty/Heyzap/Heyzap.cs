// Stand-in for the Heyzap ads SDK's rewarded video. Fetch loads a video at once; IsAvailable: loaded and the
// network reachable. Show plays it as a fully watched ad: the listener gets "show", "incentivized_result_complete"
// and "hide" on the next three frames (a new video is loaded with "hide"); with none available, "failed".
using UnityEngine;

namespace Heyzap
{
    public class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int options) { }
    }

    public class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private static bool loaded;
        private static AdDisplayListener listener;

        public static void Fetch() { loaded = true; }

        public static bool IsAvailable() { return loaded && Application.internetReachability != NetworkReachability.NotReachable; }

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

        public static void Show()
        {
            if (!IsAvailable())
            {
                SdkCallbackQueue.Post(() => Report("failed"));
                return;
            }
            loaded = false;
            SdkCallbackQueue.Post(() =>
            {
                Report("show");
                SdkCallbackQueue.Post(() =>
                {
                    Report("incentivized_result_complete");
                    SdkCallbackQueue.Post(() =>
                    {
                        loaded = true;
                        Report("hide");
                    });
                });
            });
        }

        private static void Report(string state)
        {
            Debug.Log("[Heyzap stand-in] video ad: " + state);
            if (listener != null)
                listener(state, "default");
        }
    }
}
