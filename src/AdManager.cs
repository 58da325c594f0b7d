/*
 * Passes calls to a static Android ad helper class for reward videos, banners and interstitials.
 * The instance is created on first use as an object named "AdManager", which is the name the
 * helper answers on. The games-played counter is loaded from PlayerPrefs at that point. The on and
 * removed flags and the daily video count are kept in PlayerPrefs, the count under a key per date,
 * so each new day starts from DailyRewardCount. Every video result goes through
 * OnRewardVideoResult. It routes the outcome by video type and then fetches the next video.
 */
using System.Collections;
using Scripts.Core.Message;
using Scripts.Utils;
using UnityEngine;

/// <summary>
/// Rewarded videos, banners and interstitials through the Android ad helper. A video for
/// "Common" revives the player; one for "Result" or "Charge" pays coins from the server, a few
/// times a day. The helper answers on the "AdManager" object (OnRewardVideoResult).
/// </summary>
public class AdManager : MonoBehaviour
{
    /// <summary>
    /// These values are sent to ReportAdComplete as ints.
    /// </summary>
    public enum ModuleType
    {
        None = 0,
        Normal = 1,
        Result = 2,
        Charge = 3,
    }

    private const string AdUtil = "com.torlatia.jumpball.ad.ADUtil";
    private const int DailyRewardCount = 5;

    private static AdManager _instance;
    private string _videoType = string.Empty;
    private bool _bannerShown;

    public static AdManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("AdManager").AddComponent<AdManager>();
                _instance.ContinuityGameTime = PlayerPrefs.GetInt("ContinuityGameTime", 0);
            }
            return _instance;
        }
    }

    public ModuleType CurrentModuleType { get; set; }
    public bool IsPlayingAd { get; set; }
    // A video came back without being watched, and the game has not yet dealt with it.
    public bool HasUnhandledCallback { get; set; }
    public bool HasDealedWithCallback { get; set; }
    // Games played since the last interstitial.
    public int ContinuityGameTime { get; set; }

    public bool IsAdOpen
    {
        get { return PlayerPrefs.GetInt("IsAdOpen", 1) == 1; }
        set { PlayerPrefs.SetInt("IsAdOpen", value ? 1 : 0); }
    }

    public bool HasRemovedAd
    {
        get { return PlayerPrefs.GetInt("HasRemovedAd", 0) == 1; }
        set { PlayerPrefs.SetInt("HasRemovedAd", value ? 1 : 0); }
    }

    // Coin videos left today.
    public int RemainCount
    {
        get { return PlayerPrefs.GetInt("AdRemainCount" + TimeUtil.GetDateTimeKey(), DailyRewardCount); }
        set { PlayerPrefs.SetInt("AdRemainCount" + TimeUtil.GetDateTimeKey(), value); }
    }

    public void SetAdState(bool open)
    {
        IsAdOpen = open;
        MessageHandler.Instance.notify(Messages.AD_STATE_CHANGED);
    }

    public void FetchRewardVideo()
    {
        CallAd("fetchRewardVideo");
    }

    public bool IsRewardVideoAdAvailable(ModuleType type)
    {
        // Normal videos ignore the daily count. The helper's ready check is made only when the
        // earlier checks pass.
        return IsAdOpen && (type == ModuleType.Normal || RemainCount > 0) && CallAd<bool>("isRewardVideoReady");
    }

    public void ShowRewardVideoAd(string type)
    {
        _videoType = type;
        // Both flags are cleared so that handling of an earlier video cannot block this one's
        // result.
        HasUnhandledCallback = false;
        HasDealedWithCallback = false;
        if (IsAdOpen && CallAd<bool>("isRewardVideoReady"))
        {
            CallAd("showRewardVideo", type);
        }
        else
        {
            // A video that cannot be shown is reported as "fail" through the same handler, so
            // callers see a single result path.
            OnRewardVideoResult("fail");
        }
    }

    public void ShowBannerAd()
    {
        // _bannerShown is kept only in memory and stops the same banner from being shown twice in
        // one run.
        if (IsAdOpen && !HasRemovedAd && !_bannerShown)
        {
            _bannerShown = true;
            CallAd("showBanner");
        }
    }

    public void HideBannerAd()
    {
        if (_bannerShown)
        {
            _bannerShown = false;
            CallAd("hideBanner");
        }
    }

    /// <summary>
    /// Shows an interstitial once enough games were played since the last one; true if shown.
    /// </summary>
    public bool ShowInterstitialAd()
    {
        // showInterstitial is called last, so it runs only when every other check passes; when it
        // returns false the counter is left unchanged.
        if (!IsAdOpen || HasRemovedAd || ContinuityGameTime < Configs.Instance.InterAdGameTime || !CallAd<bool>("showInterstitial"))
        {
            return false;
        }
        ContinuityGameTime = 0;
        PlayerPrefs.SetInt("ContinuityGameTime", 0);
        Network.Instance.UploadAdCount("heyzap", "interstitial");
        return true;
    }

    /// <summary>
    /// The ad helper's answer: "complete", "fail" or "close".
    /// </summary>
    void OnRewardVideoResult(string result)
    {
        // Once HasDealedWithCallback is true, results are ignored until ShowRewardVideoAd clears
        // it.
        if (HasDealedWithCallback)
        {
            return;
        }
        bool revive = _videoType == "Common";
        IsPlayingAd = false;
        HasUnhandledCallback = revive && result == "close";
        if (result == "complete")
        {
            // Any type other than "Common" or "Result" counts as Charge.
            ModuleType module = revive ? ModuleType.Normal : (_videoType == "Result" ? ModuleType.Result : ModuleType.Charge);
            Network.Instance.ReportAdComplete((int)module);
            Network.Instance.UploadAdCount("heyzap", "reward_video");
            if (revive)
            {
                MessageHandler.Instance.notify(Messages.CONTINUE_GAME);
            }
            else
            {
                // The count is lowered before the server answers; a "remain_count" in the reply
                // overwrites it.
                RemainCount -= 1;
                Network.Instance.RequestAdReward(AdRewardCallback);
                MessageHandler.Instance.notify(Messages.AD_STATE_CHANGED);
            }
        }
        else if (HasUnhandledCallback)
        {
            MessageHandler.Instance.notify(Messages.BACK_FROM_VIDEO_AD);
        }
        else if (revive)
        {
            MessageHandler.Instance.notify(Messages.FAIL_TO_FINISH_AD);
        }
        else
        {
            WindowManager.Instance.ShowMessageBox("完整观看视频才能获得奖励！");
        }
        // A new video is fetched after every result, whether or not the last one was watched.
        FetchRewardVideo();
    }

    private static void AdRewardCallback(Hashtable response)
    {
        Hashtable data = (Hashtable)response["data"];
        // "remain" holds the new coin total and "coin" the amount just paid.
        int coin = int.Parse(data["coin"].ToString());
        GameManager.Instance.CoinCount = int.Parse(data["remain"].ToString());
        if (data.Contains("remain_count"))
        {
            Instance.RemainCount = int.Parse(data["remain_count"].ToString());
        }
        MessageHandler.Instance.notify<int, int>(Messages.COIN_CHANGED, coin, (int)GameManager.CoinChangeType.Game);
        MessageHandler.Instance.notify(Messages.AD_STATE_CHANGED);
        WindowManager.Instance.ShowToast(string.Format("获得{0}金币", coin));
    }

    /// <summary>
    /// A Java class handle is made for each call and disposed right after it.
    /// </summary>
    private static void CallAd(string method, params object[] args)
    {
        using (AndroidJavaClass adUtil = new AndroidJavaClass(AdUtil))
        {
            adUtil.CallStatic(method, args);
        }
    }

    private static T CallAd<T>(string method)
    {
        using (AndroidJavaClass adUtil = new AndroidJavaClass(AdUtil))
        {
            return adUtil.CallStatic<T>(method);
        }
    }
}
