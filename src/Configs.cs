/*
 * Holds one lazily created, shared set of game settings: physics and scroll tuning, shop goods,
 * ad, share, comment and lottery numbers, social platform ids, and a vibration switch. Nine
 * physics floats persist through PlayerPrefs: LoadConfig reads them, falling back to the DEFAULT_
 * fields, SaveConfig writes them, and SetDefaultConfig resets and saves them. Until LoadConfig
 * runs, the field initializers apply, and these can differ from the fallbacks (scroll speed starts
 * at -0.023 but falls back to -0.044). Vibration lives in two statics kept in step by
 * VibrateJudge. The relive checks compare the GameManager coin count with a cost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Configs
{
    /// <summary>
    /// Ad state sent as the type of Network.ReportRecommendPerform.
    /// </summary>
    public enum GameAdPlayState
    {
        /// <summary>
        /// These explicit numbers are the values reported, so renumbering the members changes what
        /// gets sent.
        /// </summary>
        Ready = 2,
        Play = 3,
    }

    public List<Good> Goods
    {
        get { return _goods; }
        set { _goods = value; }
    }

    /// <summary>
    /// A shop entry; GetPriceByCoin looks entries up by their coin field, not by id.
    /// </summary>
    public class Good
    {
        public string id;
        public string apple_product_id;
        public int price;
        public int coin;
        public string name;
        public string source_config;
    }

    /// <summary>
    /// Scans the goods in order and returns the price of the first entry whose coin matches, or 0
    /// when none matches or the list is empty. For example, with an entry of coin 100 and price 6,
    /// asking for 100 gives 6 and asking for 250 gives 0. A good priced 0 can't be told apart from
    /// a missing one, and the scan throws if Goods was set to null.
    /// </summary>
    public int GetPriceByCoin(int coin)
    {
        for (int i = 0; i < _goods.Count; ++i)
        {
            if (_goods[i].coin == coin)
            {
                return _goods[i].price;
            }
        }
        return 0;
    }

    public int InterAdCDTime
    {
        get { return _interAdCDTime; }
        set { _interAdCDTime = value; }
    }

    /// <summary>
    /// Created on first access and the same object is returned afterwards; every static-style call
    /// in this class, including the relive checks, goes through it.
    /// </summary>
    public static Configs Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Configs();
                return _instance;
            }
            return _instance;
        }
    }

    public float ScrollSpeed
    {
        get { return _scrollSpeed; }
        set { _scrollSpeed = value; }
    }

    public float RestoreSpeed
    {
        get { return _restoreSpeed; }
        set { _restoreSpeed = value; }
    }

    public float LinearDrag
    {
        get { return _linearDrag; }
        set { _linearDrag = value; }
    }

    public float AngularDrag
    {
        get { return _angularDrag; }
        set { _angularDrag = value; }
    }

    public float Fraction
    {
        get { return _fraction; }
        set { _fraction = value; }
    }

    public float Reboundness
    {
        get { return _reboundness; }
        set { _reboundness = value; }
    }

    public float GravityScale
    {
        get { return _gravityScale; }
        set { _gravityScale = value; }
    }

    public float UpSpeed
    {
        get { return _upSpeed; }
        set { _upSpeed = value; }
    }

    public float DelayFadeOut
    {
        get { return _delayFadeOut; }
        set { _delayFadeOut = value; }
    }

    public string QrCodeUrl
    {
        get { return _qrCodeUrl; }
        set { _qrCodeUrl = value; }
    }
    public int InterAdScore
    {
        get { return _interAdScore; }
        set { _interAdScore = value; }
    }

    public int InterAdGameTime
    {
        get { return _interAdGameTime; }
        set { _interAdGameTime = value; }
    }

    public int CommentRewardCoin
    {
        get { return _commentRewardCoin; }
        set { _commentRewardCoin = value; }
    }
    public int ShareRewardCoin
    {
        get { return _shareRewardCoin; }
        set { _shareRewardCoin = value; }
    }
    public int NormalLotteryCost
    {
        get { return _normalLotteryCost; }
        set { _normalLotteryCost = value; }
    }
    public int SpecialLotteryCost
    {
        get { return _specialLotteryCost; }
        set { _specialLotteryCost = value; }
    }

    public int SharePerReward
    {
        get { return _sharePerReward; }
        set { _sharePerReward = value; }
    }
    public int ShareRewardDayLimit
    {
        get { return _shareRewardDayLimit; }
        set { _shareRewardDayLimit = value; }
    }
    public int ShareRewardWeekLimit
    {
        get { return _shareRewardWeekLimit; }
        set { _shareRewardWeekLimit = value; }
    }
     
    public int CommentLimit
    {
        get { return _commentLimit; }
        set { _commentLimit = value; }
    }

    public List<string> ShareContent
    {
        get { return _shareContent; }
        set { _shareContent = value; }
    }

    public bool CommentSwitch
    {
        get { return _commentSwitch; }
        set { _commentSwitch = value; }
    }

    public int ReliveCoin
    {
        get { return _reliveCoin; }
        set { _reliveCoin = value; }
    }

    public bool IsInReview
    {
        get { return _isInReview; }
        set { _isInReview = value; }
    }

    public string ChannelID
    {
        get { return _channelID; }
        set { _channelID = value; }
    }
    public string WX_ID
    {
        get { return _WX_ID; }
        set { _WX_ID = value; }
    }
    public string WX_KEY
    {
        get { return _WX_KEY; }
        set { _WX_KEY = value; }
    }
    public string QQ_ID
    {
        get { return _QQ_ID; }
        set { _QQ_ID = value; }
    }
    public string QQ_KEY
    {
        get { return _QQ_KEY; }
        set { _QQ_KEY = value; }
    }
    public string SINA_ID
    {
        get { return _SINA_ID; }
        set { _SINA_ID = value; }
    }
    public string SINA_KEY
    {
        get { return _SINA_KEY; }
        set { _SINA_KEY = value; }
    }
    public string MarketName
    {
        get { return _marketName; }
        set { _marketName = value; }
    }
    public int SharePicCoin
    {
        get { return _sharePicCoin; }
        set { _sharePicCoin = value; }
    }

    public bool IsDevServer
    {
        get { return _isDevServer; }
        set { _isDevServer = value; }
    }

    public bool IsDebugMode
    {
        get { return _isDebugMode; }
        set { _isDebugMode = value; }
    }

    public bool IsChargeGiftOpen
    {
        get { return _isChargeGiftOpen; }
        set { _isChargeGiftOpen = value; }
    }

    public string SubTitle
    {
        get { return _subTitle; }
        set { _subTitle = value; }
    }

    public int LevelRelive
    {
        get { return _levelRelive; }
        set { _levelRelive = value; }
    }
    public float InterDelay
    {
        get { return _interDelay; }
        set { _interDelay = value; }
    }
    /// <summary>
    /// Derived from vibrateJudgeNumber by VibrateJudge; setting it directly leaves it out of step
    /// with the stored "CanVibrate" value.
    /// </summary>
    public static bool canVibrate;
    public static int vibrateJudgeNumber;//0为开，1为关

    /// <summary>
    /// Returns false when the relive cost is 0 or the player has fewer coins than it. Always reads
    /// the shared Instance, not this object. With a cost of 30, 29 coins gives false and 30 gives
    /// true.
    /// </summary>
    public bool CanReliveWithCoin()
    {
        return !((Configs.Instance.ReliveCoin == 0) || (GameManager.Instance.CoinCount < Configs.Instance.ReliveCoin));
    }
    /// <summary>
    /// Same rule as CanReliveWithCoin, but the cost comes from
    /// MissionManager.Instance.LevelRelieveCoin rather than from this class.
    /// </summary>
    public bool CanLevelReliveWithCoin()
    {
        return !((MissionManager.Instance.LevelRelieveCoin == 0)
     || (GameManager.Instance.CoinCount < MissionManager.Instance.LevelRelieveCoin));
    }

    //加载配置
    public void LoadConfig()
    {
        // Vibration is restored first so canVibrate is right before anything else runs; a missing
        // key reads as 0, meaning vibration on.
        vibrateJudgeNumber = PlayerPrefs.GetInt("CanVibrate", 0);
        VibrateJudge();
        // Each float falls back to its DEFAULT_ field when no value has been stored yet.
        _scrollSpeed = PlayerPrefs.GetFloat("ScrollSpeed", DEFAULT_SCROLL_SPEED);
        _gravityScale = PlayerPrefs.GetFloat("GravityScale", DEFAULT_GRAVITY_SCALE);
        _upSpeed = PlayerPrefs.GetFloat("UpSpeed", DEFAULT_UP_SPEED);
        // DEFAULT_LINEAR_DRAG has no initializer, so a missing value loads as 0.
        _linearDrag = PlayerPrefs.GetFloat("LinearDrag", DEFAULT_LINEAR_DRAG);
        _angularDrag = PlayerPrefs.GetFloat("AngularDrag", DEFAULT_ANGULAR_DRAG);
        _fraction = PlayerPrefs.GetFloat("Fraction", DEFAULT_FRACTION);
        _reboundness = PlayerPrefs.GetFloat("Reboundness", DEFAULT_REBOUNDNESSS);
        _restoreSpeed = PlayerPrefs.GetFloat("RestoreSpeed", DEFAULT_RESTORESPEED);
        _delayFadeOut = PlayerPrefs.GetFloat("DelayFadeOut", DEFAULT_DELAYFADEOUT);
    }

    //保存配置
    public void SaveConfig()
    {
        // Keys must match those read in LoadConfig or saved values won't come back.
        PlayerPrefs.SetFloat("ScrollSpeed", _scrollSpeed);
        PlayerPrefs.SetFloat("GravityScale", _gravityScale);
        PlayerPrefs.SetFloat("UpSpeed", _upSpeed);
        PlayerPrefs.SetFloat("LinearDrag", _linearDrag);
        PlayerPrefs.SetFloat("AngularDrag", _angularDrag);
        PlayerPrefs.SetFloat("Fraction", _fraction);
        PlayerPrefs.SetFloat("Reboundness", _reboundness);
        PlayerPrefs.SetFloat("RestoreSpeed", _restoreSpeed);
        PlayerPrefs.SetFloat("DelayFadeOut", _delayFadeOut);
        // The dev-server flag is written as 1 or 0 alongside the physics values, so any SaveConfig
        // call, including from SetDefaultConfig, also stores it.
        PlayerPrefs.SetInt("IsDevServer", Instance.IsDevServer ? 1 : 0);
    }

    //设置为默认配置
    public void SetDefaultConfig()
    {
        // Assigns the same nine DEFAULT_ values LoadConfig falls back to, so a reset and a first
        // load agree; linear drag becomes 0 for the reason noted in LoadConfig.
        _scrollSpeed = DEFAULT_SCROLL_SPEED;
        _gravityScale = DEFAULT_GRAVITY_SCALE;
        _upSpeed = DEFAULT_UP_SPEED;
        _linearDrag = DEFAULT_LINEAR_DRAG;
        _angularDrag = DEFAULT_ANGULAR_DRAG;
        _fraction = DEFAULT_FRACTION;
        _reboundness = DEFAULT_REBOUNDNESSS;
        _restoreSpeed = DEFAULT_RESTORESPEED;
        _delayFadeOut = DEFAULT_DELAYFADEOUT;
        // Saving right away makes the reset survive the next LoadConfig instead of the old stored
        // values coming back.
        SaveConfig();
    }

    /// <summary>
    /// Picks one share line at random, or an empty string when there are none; a null ShareContent
    /// list throws on the count check.
    /// </summary>
    public string GetRandomTitle()
    {
        if (Configs.Instance.ShareContent.Count <= 0)
        {
            return string.Empty;
        }

        // The integer overload of Random.Range excludes its upper bound, so index lies in 0 to
        // Count-1; with three lines it is 0, 1 or 2.
        int index = UnityEngine.Random.Range(0, Configs.Instance.ShareContent.Count);
        if (index >= 0 && index <= Configs.Instance.ShareContent.Count)
        {
            return Configs.Instance.ShareContent[index];
        }
        else
        {
            return string.Empty;
        }
    }

    public void SetGameConfigs(MissionConfig config)
    {
    }

    //振动判定
    public static void VibrateChange()
    {
        // Toggles between 0 (on) and 1 (off); any other stored value counts as off and is switched
        // to 0.
        if (vibrateJudgeNumber == 0)
        {
            vibrateJudgeNumber = 1;
            VibrateJudge();
            // Storing under "CanVibrate" is what lets LoadConfig restore the choice on the next
            // start.
            PlayerPrefs.SetInt("CanVibrate", 1);
        }
        else
        {
            vibrateJudgeNumber = 0;
            VibrateJudge();
            PlayerPrefs.SetInt("CanVibrate", 0);
        }
    }
    public static void VibrateJudge()
    {
        // Only 0 enables vibration; every other value disables it.
        if (vibrateJudgeNumber == 0)
        {
            canVibrate = true;
        }
        else//振动关闭
        {
            canVibrate = false;
        }


    }

    public float _linearDrag;
    private bool _commentSwitch;
    private int _reliveCoin;
    private int _levelRelive;
    private bool _isInReview;
    private int _sharePicCoin;

    private bool _isDebugMode;

    private bool _isChargeGiftOpen;
    private float DEFAULT_LINEAR_DRAG;
    public float _scrollSpeed = -0.023f;
    private float _gravityScale = 1.18f;
    private float _upSpeed = 3.64f;

    public float _angularDrag = 0.5f;
    public float _fraction = 0.4f;
    public float _reboundness = 0.1f;

    public float _restoreSpeed = -0.006f;

    public float _delayFadeOut = 0.2f;


    /// <summary>
    /// Public constants, fixed at compile time and not persisted.
    /// </summary>
    public const int MAX_SWITSH_POINT = 4;
    public const int MAX_REBORN_TIME = 1;
    private static Configs _instance;
    public static bool MissionExit = true;
    public List<Good> _goods = new List<Good>();

    /// <summary>
    /// Ad, reward, lottery and share numbers start at these values and are never saved to
    /// PlayerPrefs, so only a setter call changes them for the session.
    /// </summary>
    private int _interAdScore = 80;
    private int _interAdGameTime = 4;
    private int _interAdCDTime = 2;
    private int _commentRewardCoin = 25;
    private int _shareRewardCoin = 25;
    private int _normalLotteryCost = 50;
    private int _specialLotteryCost = 150;

    private int _sharePerReward = 3;
    private int _shareRewardDayLimit = 30;
    private int _shareRewardWeekLimit = 150;

    private int _commentLimit = 80;

    private List<string> _shareContent = new List<string>();
    private string _channelID = string.Empty;

    private string _WX_ID = string.Empty;
    private string _WX_KEY = string.Empty;
    private string _QQ_ID = string.Empty;
    private string _QQ_KEY = string.Empty;
    private string _SINA_ID = string.Empty;
    private string _SINA_KEY = string.Empty;

    private string _marketName = string.Empty;

    /// <summary>
    /// Starts true; SaveConfig writes it, but LoadConfig does not set it.
    /// </summary>
    private bool _isDevServer = true;

    private string _subTitle = string.Empty;
    private float _interDelay = 0.5f;

#region constant values

    public string _qrCodeUrl = "http://pictures.example/snake_qr_code.png";

    /// <summary>
    /// Private instance fields rather than constants; LoadConfig uses them as fallbacks and
    /// SetDefaultConfig as reset targets.
    /// </summary>
    private float DEFAULT_SCROLL_SPEED = -0.044f;
    private float DEFAULT_GRAVITY_SCALE = 1.18f;
    private float DEFAULT_UP_SPEED = 3.64f;

    private float DEFAULT_ANGULAR_DRAG = 0.5f;
    private float DEFAULT_FRACTION = 0.4f;
    private float DEFAULT_REBOUNDNESSS = 0.1f;

    private float DEFAULT_RESTORESPEED = -0.006f;
   
    private float DEFAULT_DELAYFADEOUT = 0.2f;
#endregion
}
