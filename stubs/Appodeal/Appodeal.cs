// Stand-in for the Appodeal ads plug-in's static API (AppodealAds.Unity.Api.Appodeal).
// No ads are fetched or drawn. Ads count as loaded unless a test sets ads_available to false.
// A shown ad reports to the registered listener one step per frame:
//   interstitial: shown, closed;  rewarded video: shown, finished(reward_amount, reward_name), closed(true),
//   then loaded (the next video cached, as the SDK's autocache reports it).
// Showing an unavailable ad returns false and reports failed-to-load on the next frame.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;

        // Test setting: false makes every ad type unavailable (isLoaded false, show fails).
        public static bool ads_available = true;

        // The reward a finished rewarded video reports.
        public static int reward_amount = 1;
        public static string reward_name = "reward";

        // The listeners are read when each callback fires, as the SDK keeps only the latest one.
        static IInterstitialAdListener interstitial_listener;
        static IRewardedVideoAdListener rewarded_video_listener;

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitial_listener = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewarded_video_listener = listener;
        }

        public static bool isLoaded(int ad_types)
        {
            return ads_available && (ad_types & (INTERSTITIAL | REWARDED_VIDEO)) != 0;
        }

        public static bool show(int ad_types)
        {
            if (!isLoaded(ad_types))
            {
                UnityEngine.Engine.Post(() => reportFailedToLoad(ad_types));
                return false;
            }
            if ((ad_types & INTERSTITIAL) != 0)
            {
                inFrames(
                    () => { if (interstitial_listener != null) interstitial_listener.onInterstitialShown(); },
                    () => { if (interstitial_listener != null) interstitial_listener.onInterstitialClosed(); });
            }
            else
            {
                int amount = reward_amount;
                string name = reward_name;
                inFrames(
                    () => { if (rewarded_video_listener != null) rewarded_video_listener.onRewardedVideoShown(); },
                    () => { if (rewarded_video_listener != null) rewarded_video_listener.onRewardedVideoFinished(amount, name); },
                    () => { if (rewarded_video_listener != null) rewarded_video_listener.onRewardedVideoClosed(true); },
                    // Autocache: the next video is loaded after one is shown, and reported.
                    () => { if (rewarded_video_listener != null) rewarded_video_listener.onRewardedVideoLoaded(); });
            }
            return true;
        }

        static void reportFailedToLoad(int ad_types)
        {
            if ((ad_types & INTERSTITIAL) != 0 && interstitial_listener != null)
            {
                interstitial_listener.onInterstitialFailedToLoad();
            }
            if ((ad_types & REWARDED_VIDEO) != 0 && rewarded_video_listener != null)
            {
                rewarded_video_listener.onRewardedVideoFailedToLoad();
            }
        }

        // Runs steps[0] at the next frame, steps[1] at the frame after, and so on.
        static void inFrames(params Action[] steps)
        {
            postStep(steps, 0);
        }

        static void postStep(Action[] steps, int index)
        {
            if (index >= steps.Length)
            {
                return;
            }
            UnityEngine.Engine.Post(() =>
            {
                // The next step is queued first so a listener that throws does not stop the sequence.
                postStep(steps, index + 1);
                steps[index]();
            });
        }
    }
}
