// Stand-in for the Android ad helper (com.torlatia.jumpball.ad.ADUtil): a rewarded video that is
// always ready and watched to the end; banners are log lines and no interstitial is ever ready.
using UnityEngine;

namespace Android
{
    [JavaClass("com.torlatia.jumpball.ad.ADUtil")]
    public static class ADUtil
    {
        public static string AdConfig { get; private set; }

        public static void setAdConfig(string json)
        {
            AdConfig = json;
            Debug.Log("ad: config " + json);
        }

        public static void fetchRewardVideo()
        {
            Debug.Log("ad: reward video loaded");
        }

        public static bool isRewardVideoReady()
        {
            return true;
        }

        public static void showRewardVideo(string type)
        {
            Debug.Log("ad: reward video shown (" + type + ")");
            UnityPlayer.UnitySendMessage("AdManager", "OnRewardVideoResult", "complete");
        }

        public static void showBanner()
        {
            Debug.Log("ad: banner shown");
        }

        public static void hideBanner()
        {
            Debug.Log("ad: banner hidden");
        }

        public static bool showInterstitial()
        {
            Debug.Log("ad: no interstitial ready");
            return false;
        }
    }
}
