// Stand-in for the Heyzap ads SDK (namespace Heyzap): rewarded ("incentivized") video.
// Written from src/PluginWrapper.cs.
// - HZIncentivizedAd.Fetch() loads a video at once; IsAvailable() is true once one is loaded and
//   Application.internetReachability is not NotReachable.
// - Show() with a video available plays it as a fully watched ad: the display listener gets
//   "show", then "incentivized_result_complete", then "hide", one state per frame starting on the
//   next frame (the caller sets its reward callback right after Show returns). The shown video is
//   used up; the next one is loaded as the "hide" state is reported, as the SDK's auto-fetch does.
//   Show() with none available reports "failed" on the next frame.
// Every state is reported with the tag "default" and logged.
using System;
using UnityEngine;

namespace Heyzap
{
    public class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int options)
        {
            Debug.Log("[Heyzap stand-in] started");
        }
    }

    public class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private const string Tag = "default";
        private static bool loaded = false;
        private static AdDisplayListener listener;

        public static void Fetch()
        {
            loaded = true;
        }

        public static bool IsAvailable()
        {
            return loaded && Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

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
                        Fetch();
                        Report("hide");
                    });
                });
            });
        }

        private static void Report(string state)
        {
            Debug.Log("[Heyzap stand-in] video ad: " + state);
            if (listener != null)
                listener(state, Tag);
        }
    }
}
