/*
 * Holds the game's global state as a singleton component in the scene and connects it to the rest
 * of the program. Awake registers the instance and the share keys, and Start runs Initialize.
 * Initialize reads channel settings from the Android side, subscribes to messages, loads local
 * tables and PlayerPrefs, and starts the other managers. Per-frame loops ease the ring scroll
 * speed back after a pause, time the gaps between shots and move a dead game to Restart. Static
 * network callbacks write server configuration, login data, coins, ranks and rewards into these
 * fields and into Configs, then broadcast each change through MessageHandler. At the end of a
 * round, UploadScore records achievements and races the score upload against a timeout so that the
 * restart dialog opens once.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using Scripts.Core.Message;
using Scripts.Core.Scene;
using Scripts.Core.Resource;
using Scripts.UI;
using UnityEngine.UI;
using Scripts.Utils;
using System;
using System.Collections.Generic;
using cn.sharesdk.unity3d;


// ==============================================================================
// 这个类是游戏管理，主要是给一些全局变量赋值，游戏UIRoot的获取和环的滚动。
// 采用单例模式，管理游戏的所有全局变量
// ==============================================================================
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Main UI canvas, found by the object name "Canvas" in Initialize and exposed read-only
	/// through UIRoot. It stays null until Start has run.
	/// </summary>
	private Canvas _uiRoot; 			// 游戏UI组件父亲只能为一个
	/// <summary>
	/// Separate canvas, found by the name "ShareCanvas" in Initialize and exposed read-only through
	/// ShareCanvas.
	/// </summary>
	private Canvas _shareCanvas; 

	// 游戏状态
	public enum GameState
	{
		Idle,           // 开始之后 尚未开始游戏 交互暂停 数字离开toptransform到middletransform 环复活
		Playing,        // 游戏真正开始
		Pause,          // 暂停游戏。弹出Dialog的时候  游戏停止
		Dead,           // 游戏结束的状态之一
		Restart,        // 游戏结束之后点击任意键的状态 
        MissionWinning, // 达到最高层数，显示恭喜信息
	}
	
	/// <summary>
	/// Ways a round can end. The explicit values fix the integer code of each method, so changing
	/// them changes what is stored or sent.
	/// </summary>
	public enum DeadMethod
	{
        TouchTop = 0,           // 小球在环内碰到顶端
        TouchBottom = 1,        // 小球碰到底端
        FlyOver = 2,            // 飞出屏幕
        BelowIn = 3,            // 滚动环没有接住小球
        MissionFailToSwish = 4, // 任务达到最高层数，失败
    }

    /// <summary>
    /// Reason codes sent as the second int of Messages.COIN_CHANGED. VerifyCallback sends Order,
    /// ReliveCallback sends Game, GetCommentRewardCallback sends Comment and GetAchievementCallback
    /// sends Achievement. LoginCallback sends 0, which matches none of these values.
    /// </summary>
    public enum CoinChangeType
    {
        Order = 1,
        Share = 2,
        Lottery = 3,
        Game = 4,
        Comment = 5,
        Achievement = 6,
    }

    // 排行榜获取类型
    public enum RecommendType
    {
        Request = 1, // 请求数据
        Show = 2, // 获取结果
        Clicked = 3, // 点击动画    
        PlayComplete = 4 // 游戏结束
    }

    // 游戏状态
    private GameState _currentState;

    private bool _backFromMission;

	// 分数
	private Camera _camera;
	/// <summary>
	/// Set by the SCROLL_RESUME message. It is cleared by SCROll_PAUSE, or by FixedUpdate once the
	/// speed is back at the configured value.
	/// </summary>
	private bool _isScrollResume;
	private int _rebornTime;
	
	/// <summary>
	/// Current round score, held as an EncryptValue rather than a plain int, so every read and
	/// write goes through Score, SetScore and AddScore. It is created in Initialize, so none of
	/// those methods may run before Start.
	/// </summary>
	private EncryptValue _score;
	/// <summary>
	/// Loaded from PlayerPrefs "BestScore" in Initialize. LoginCallback raises it when the server's
	/// score is higher.
	/// </summary>
	private int _bestScore;
	/// <summary>
	/// Coin balance, loaded from PlayerPrefs "Coin" and overwritten with server totals by the
	/// callbacks. CoinChanged writes it back to PlayerPrefs on every COIN_CHANGED message.
	/// </summary>
	private int _coinCount;
	/// <summary>
	/// Default value, which Initialize replaces with VERSION_NAME from the Android channel config
	/// class.
	/// </summary>
	private string _versionCode = "1.3.3";
    private string _sessionId = string.Empty;
    private string _userId = string.Empty;
    private string _nickName = string.Empty;
    private bool _isMute;
    /// <summary>
    /// Starts true. DealWithConfigs sets it from the server's store_switch value.
    /// </summary>
    private bool _storeSwitch = true;

    /// <summary>
    /// Starts true. DealWithConfigs sets it from common_config user_agreement_switch.
    /// </summary>
    private bool _userAgreementSwitch = true;

    /// <summary>
    /// Copied from Configs.Instance.ChannelID by SetupPlatform.
    /// </summary>
    private string _market = string.Empty;
    private string _platform = string.Empty;
    //排行榜rank string
    private string _rankStr = string.Empty;
    private string _rankDesc = string.Empty;
    // 地理位置
    private string _area = string.Empty; // 六位数
    // 全服排行榜
    private System.Collections.ArrayList _totalRank = new System.Collections.ArrayList();
    /// <summary>
    /// Top lists for the whole server, province and city. RankInfoCallBack replaces these
    /// references with the received lists rather than filling them, so any caller still holding an
    /// earlier list keeps the earlier data.
    /// </summary>
    private System.Collections.ArrayList _provinceRank = new System.Collections.ArrayList();
    private System.Collections.ArrayList _cityRank = new System.Collections.ArrayList();
    private int _rank;
    private int _totalScore;
    /// <summary>
    /// The player's own positions in each list. These are set only through the public properties.
    /// </summary>
    private int _selfTotalRank;
    private int _selfProvinceRank;
    private int _selfCityRank;
    // 测量游戏时间
    private float _totalGameTime;
    /// <summary>
    /// Gates the accumulation of _totalGameTime in Update. StartTimer, ResumeTimer and PauseTimer
    /// switch it.
    /// </summary>
    private bool _gameStarted;
    // 是否破最高分
    private bool _isNewRecord;
    // 从中奖路线开始
    private bool _hasComment;
    // 敏感关键词
    private List<string> _shieldWord = new List<string>();
    // 皮肤抽奖限制次数
    private int _getSkinLimit = 20;
    // 评论引导
    private bool _hasAlert;
    // 难度调整
    private string _difficulty = string.Empty;
    /// <summary>
    /// Together with _hasDealedwithNoscore below, this flag coordinates UpLoadScoreCallback with
    /// the NoScoreCallback timeout so the restart dialog is shown once per upload.
    /// RecordAchievement clears both flags before it sends the score.
    /// </summary>
    private bool _hasScoreCallback;
    private bool _hasDealedwithNoscore;
    private bool _hasPopedUpAdBtn;
    /// <summary>
    /// Default value, replaced by interstitial_condition min_score in DealWithConfigs.
    /// </summary>
    private int _minAdScore = 20;
    // 新用户
    private bool _isNewUser;

    /// <summary>
    /// Default value, replaced by interstitial_condition new_user_count in DealWithConfigs.
    /// </summary>
    private int _newUserAdCount = 5;

    /// <summary>
    /// Coins granted at login. LoginCallback sets this together with IsNewUser when new_coin is
    /// positive.
    /// </summary>
    private int _newCoin;
    private List<string> _unVerifiedReceipt = new List<string>();
    private List<string> _unContestCode = new List<string>();
    /// <summary>
    /// Difficulty rows. LoadDifficulty first fills them from the local table, and SetDifficulty
    /// replaces them when the server config carries difficulty_v2.
    /// </summary>
    private List<Difficulty> _difficulties = new List<Difficulty>();

	//暴露给Gamemanager的面板变量
    public float _scrollSpeed = -0.023f;
	
	/// <summary>
	/// Private, so outside code reaches the object through Instance, which Awake points at the
	/// scene component.
	/// </summary>
	private GameManager() {}

    /// <summary>
    /// Share SDK component, assigned from outside through this public field or the ShareSDK
    /// property. InitShareIDs uses it during Awake, so it must already be assigned by then.
    /// </summary>
    public ShareSDK _ssdk;
    /// <summary>
    /// Seconds since the last shot. Update advances it while _startedTimer is true, and ShootIn
    /// resets it.
    /// </summary>
    private float _timeInterval = 0f;
    /// <summary>
    /// Longest gap between two shots in the round. RecordAchievement reports it as whole seconds
    /// and then resets it to 0.
    /// </summary>
    private float _maxTimeInterval = 0f;
    private bool _startedTimer;
    /// <summary>
    /// Current ring scroll speed; the default is negative. FixedUpdate treats a value at or below
    /// Configs.Instance.ScrollSpeed as fully restored.
    /// </summary>
    public float ScrollSpeed { get { return _scrollSpeed; } set { _scrollSpeed = value; } }
    public int MinAdScore { get { return _minAdScore; } set { _minAdScore = value; } }
    public List<Difficulty> Difficulties { get { return _difficulties; } set { _difficulties = value; } }
    public string Difficulty { get { return _difficulty; } set { _difficulty = value; } }
    public Camera MainCamera { get { return _camera; } set { _camera = value; } }
    public int GetSkinLimit { get { return _getSkinLimit; } set { _getSkinLimit = value; } }
    public bool IsNewRecord { get { return _isNewRecord; } set { _isNewRecord = value; } }
    public int SelfTotalRank { get { return _selfTotalRank; } set { _selfTotalRank = value; } }
    public int SelfProvinceRank { get { return _selfProvinceRank; } set { _selfProvinceRank = value; } }
    public int SelfCityRank { get { return _selfCityRank; } set { _selfCityRank = value; } }
    public System.Collections.ArrayList TotalRank { get { return _totalRank; } set { _totalRank = value; } }
    public System.Collections.ArrayList ProvinceRank { get { return _provinceRank; } set { _provinceRank = value; } }
    public System.Collections.ArrayList CityRank { get { return _cityRank; } set { _cityRank = value; } }
    public List<string> ShieldWord { get { return _shieldWord; } set { _shieldWord = value; } }
    public string Area { get { return _area; } set { _area = value; } }
    public bool StoreSwitch { get { return _storeSwitch; } set { _storeSwitch = value; } }
    public int Rank { get { return _rank; } set { _rank = value; } }
    public int TotalScore { get { return _totalScore; } set { _totalScore = value; } }
    public string RankStr { get { return _rankStr; } set { _rankStr = value; } }
    public string NickName { get { return _nickName; } set { _nickName = value; } }
    public float TotalGameTime { get { return _totalGameTime; } set { _totalGameTime = value; } }
    public string UserId { get { return _userId; } set { _userId = value; } }
    public string SessionId { get { return _sessionId; } set { _sessionId = value; } }
    public string VersionCode { get { return _versionCode; } set { _versionCode = value; } }
    public string Market { get { return _market; } set { _market = value; } }
    public string Platform { get { return _platform; } set { _platform = value; } }
    public bool IsMute { get { return _isMute; } set { _isMute = value; } }
    public int CoinCount { get { return _coinCount; } set { _coinCount = value; } }
    public int BestScore { get { return _bestScore; } set { _bestScore = value; } }
    public float MaxTimeInterval { get { return _maxTimeInterval; } set { _maxTimeInterval = value; } }
    public bool StartedTimer { get { return _startedTimer; } set { _startedTimer = value; } }
    ////////// 与得分相关的方法 ///////////

    // 当前分数
    public int Score() { return _score.GetValue(); }          
	
	// 更新分数 
	public void SetScore(int value)
	{
		_score.SetValue(value);
	}
	
	// 增加分数
	public void AddScore(int value)
	{
		_score.AddValue(value);
	}
	
	public int RebornTime
	{
		get{ return _rebornTime; }
		set{ _rebornTime = value; }
	}

	////////// 设置获取变量 ////////////
	public static GameManager Instance
	{
		get
		{
			// Awake normally sets _instance, so this branch runs only when Instance is read before
			// that happens.
			if(_instance == null)
			{
				_instance = new GameManager();
			}
			return _instance;
		}
	}

	// 获取当前游戏状态
	public GameState CurrentState
	{
		get{ return _currentState; }
		set{ _currentState = value; }
	}

	
	////////// 游戏资源管理方法 ///////////
	private void PreloadResources()
	{
		//加载好评动画图片
		UIAnimation niceAni = ResLoad.Get("Prefab/UI/niceAnimation",ResideType.None).GetGameObject().GetComponent<UIAnimation>();
		// Called from Initialize. Each animation prefab is loaded and played once at start-up, so
		// the three feedback animations are loaded before their first in-game use.
		niceAni.Play();
		
        UIAnimation goodAni = ResLoad.Get("Prefab/UI/goodAnimation", ResideType.None).GetGameObject().GetComponent<UIAnimation>();
		goodAni.Play();

        UIAnimation excellentAni = ResLoad.Get("Prefab/UI/excellentAnimation", ResideType.None).GetGameObject().GetComponent<UIAnimation>();
        excellentAni.Play();
	}

    /// <summary>
    /// Called from Awake. Reads the share platform IDs and keys and the market name from static
    /// fields of the Android ChannelConfig class into Configs, then passes each ID and key pair to
    /// _ssdk.
    /// </summary>
    void InitShareIDs()
    {
        using (AndroidJavaClass channelConfigClass = new AndroidJavaClass("com.torlatia.jumpball.config.ChannelConfig"))
        {
            if (channelConfigClass != null)
            {
                Configs.Instance.WX_ID = channelConfigClass.GetStatic<string>("WX_ID").ToString();
                Configs.Instance.WX_KEY = channelConfigClass.GetStatic<string>("WX_KEY").ToString();
                Configs.Instance.QQ_ID = channelConfigClass.GetStatic<string>("QQ_ID").ToString();
                Configs.Instance.QQ_KEY = channelConfigClass.GetStatic<string>("QQ_KEY").ToString();
                Configs.Instance.SINA_ID = channelConfigClass.GetStatic<string>("SINA_ID").ToString();
                Configs.Instance.SINA_KEY = channelConfigClass.GetStatic<string>("SINA_KEY").ToString();
                Configs.Instance.MarketName = channelConfigClass.GetStatic<string>("MARKET_NAME").ToString();
                _ssdk.SetWXKey(Configs.Instance.WX_ID, Configs.Instance.WX_KEY);
                _ssdk.SetQQKey(Configs.Instance.QQ_ID, Configs.Instance.QQ_KEY);
                _ssdk.SetSinaKey(Configs.Instance.SINA_ID, Configs.Instance.SINA_KEY);
            }
        }
    }

    /// <summary>
    /// Copies the build's BUILD_DEBUG flag into Configs.IsDebugMode and tells the Java side to use
    /// the matching server. Initialize calls this before reading IsDevServer, because the debug
    /// flag is the fallback for that choice.
    /// </summary>
    void InitDebugMode()
    {
        using (AndroidJavaClass channelConfigClass = new AndroidJavaClass("com.torlatia.jumpball.config.ChannelConfig"))
        {
            if (channelConfigClass != null)
            {
                Configs.Instance.IsDebugMode = channelConfigClass.GetStatic<bool>("BUILD_DEBUG");
                channelConfigClass.CallStatic("setServerDebug", Configs.Instance.IsDebugMode);
            }
        }
    }

    /// <summary>
    /// Switches the Java side's server choice at run time, independent of the debug flag read at
    /// start-up.
    /// </summary>
    public void SetDevServer(bool isDevServer)
    {
        using (AndroidJavaClass channelConfigClass = new AndroidJavaClass("com.torlatia.jumpball.config.ChannelConfig"))
        {
            if (channelConfigClass != null)
            {
                channelConfigClass.CallStatic("setServerDebug", isDevServer);
            }
        }
    }

    ////////// 初始化相关方法 /////////////
    private void SetupFPS()
    {
        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Must run after Initialize has read CHANNEL_ID, because the market value is copied from
    /// Configs.Instance.ChannelID.
    /// </summary>
    private void SetupPlatform()
    {
        _market = Configs.Instance.ChannelID;
        _platform = "2";
    }

    /// <summary>
    /// Start-up sequence, run once from Start. The order matters: the score holder is created
    /// first, debug mode is known before the dev-server choice, the channel ID is read before
    /// SetupPlatform, the local tables load before the managers, and the scenes are cached before
    /// the switch to the loading scene.
    /// </summary>
    void Initialize()
    {
        _score = new EncryptValue();

        SetupFPS();
        InitDebugMode();
        // A stored 1 forces the dev server. Any other value, including the default 0 returned for
        // a missing key, follows the build's debug flag.
        int IsDevServer = PlayerPrefs.GetInt("IsDevServer");
        if(IsDevServer == 1)
        {
            Configs.Instance.IsDevServer = true;
        }
        else
        {
            Configs.Instance.IsDevServer = Configs.Instance.IsDebugMode;
        }
        // These objects are looked up by name. If "camera", "Canvas" or "ShareCanvas" is renamed
        // in the scene, Find returns null and GetComponent throws NullReferenceException here.
        _camera = GameObject.Find("camera").GetComponent<Camera>();
        _uiRoot = GameObject.Find("Canvas").GetComponent<Canvas>();
		_shareCanvas = GameObject.Find("ShareCanvas").GetComponent<Canvas>();

        // Each listener added here is removed in OnDestroy with the same message and handler, so
        // the two lists must be kept in step.
        MessageHandler.Instance.addListener(Messages.SCROLL_RESUME, ScrollResume);
        MessageHandler.Instance.addListener(Messages.SCROll_PAUSE, ScrollPause);

        // Normal shots and swish shots feed the same interval timer in ShootIn.
        MessageHandler.Instance.addListener<int>(Messages.NORMAL_SHOOT, ShootIn);
        MessageHandler.Instance.addListener<int>(Messages.SWISH_SHOOT, ShootIn);
        MessageHandler.Instance.addListener<int, int>(Messages.COIN_CHANGED, CoinChanged);
        MessageHandler.Instance.addListener(Messages.GET_COMMENT_COIN, GetCommentCoin);

        
        using (AndroidJavaClass channelConfigClass = new AndroidJavaClass("com.torlatia.jumpball.config.ChannelConfig"))
        {
            if (channelConfigClass != null)
            {
                Configs.Instance.ChannelID = channelConfigClass.GetStatic<string>("CHANNEL_ID").ToString();

                GameManager.Instance.VersionCode = channelConfigClass.GetStatic<string>("VERSION_NAME").ToString();
                Debug.LogWarning("Channel:" + Configs.Instance.ChannelID + "\t versionCode:" + GameManager.Instance.VersionCode);
            }
        }
        SetupPlatform();

        PreloadResources();

        LoadShieldWord();
        LoadDifficulty();
        
        ScenesManager.Instance.Intialize();
        Configs.Instance.LoadConfig();
        FileReader.LoadAchievementFile();
        AchievementManager.Instance.LoadAchievement();
        AchievementManager.Instance.GenerateAchievementsInfo();
        SkinManager.Instance.Init();
        DeviceManager.Instance.Init();
        LocationManager.Instance.Init();
        MissionManager.Instance.Init();

        //预先缓存场景
        ScenesManager.Instance.CacheScene("SceneLoading");
        ScenesManager.Instance.CacheScene("SceneMain");
        ScenesManager.Instance.CacheScene("SceneGame");
        ScenesManager.Instance.CacheScene("SceneMission");

        // Switches to the loading scene only after all four scenes have been cached.
        ScenesManager.Instance.ChangeScene("SceneLoading", null, 0, true);
        AdManager.Instance.FetchRewardVideo();

        // A stored 1 means muted. Any other stored value, or a missing key, leaves sound on.
        int IsMute = PlayerPrefs.GetInt("IsMute", 0);
        _coinCount = PlayerPrefs.GetInt("Coin", 0);
        _area = PlayerPrefs.GetString("Area", string.Empty);

        Instance.IsMute = IsMute == 1;
        SkinManager.Instance.GetRandomType(LotteryType.Normal);

        // 刷新前先获取NickName和BestScore
        _nickName = PlayerPrefs.GetString("NickName", "游客");
        // BestScore defaults to 0 for a first run. LoginCallback compares the server score against
        // this stored value.
        _bestScore = PlayerPrefs.GetInt("BestScore", 0);
    }

	private void Start()
	{
		// Start runs after Awake has set _instance, so Initialize and everything it calls can
		// already use Instance.
		Initialize();
	}
	
	// 环滚动方法
	private void FixedUpdate()
	{
		// Eases the scroll speed back after ScrollPause set it to 0. Each physics step adds
		// RestoreSpeed until the speed reaches or passes Configs.ScrollSpeed, and then the speed
		// snaps to that target. With RestoreSpeed -0.005 and ScrollSpeed -0.023, the speed goes 0,
		// -0.005, -0.010, -0.015, -0.020, -0.025, and that fifth step is clamped to -0.023.
		// Because the test is <=, RestoreSpeed must move the speed downward for the restore to
		// finish.
		if(_isScrollResume )
		{
            _scrollSpeed += Configs.Instance.RestoreSpeed;
            if (_scrollSpeed <= Configs.Instance.ScrollSpeed)
            {
                _scrollSpeed = Configs.Instance.ScrollSpeed;
                _isScrollResume = false;
            }
		}
	}

    void Update()
    {
        // While the state stays Dead, this starts ChangeToRestartState on every frame. Each
        // coroutine re-checks the state after its delay, so only the first to finish switches to
        // Restart, and the later ones find Restart and do nothing.
        if (Instance.CurrentState == GameState.Dead)
        {
            StartCoroutine("ChangeToRestartState");
        }
        if (_startedTimer)
        {
            _timeInterval += Time.deltaTime;
        }
        if (_gameStarted)
        {
            _totalGameTime += Time.deltaTime;
        }

    }

    /// <summary>
    /// StartTimer zeroes the total for a new round. ResumeTimer continues from the current total
    /// after PauseTimer.
    /// </summary>
    public void StartTimer()
    {
        _totalGameTime = 0;
        _gameStarted = true;
    }

    public void ResumeTimer()
    {
        _gameStarted = true;
    }

    public void PauseTimer()
    {
        _gameStarted = false;
    }

    /// <summary>
    /// Sets the singleton before any Start runs, so other objects can use Instance from their own
    /// Start. InitShareIDs also runs here, so _ssdk must already be assigned.
    /// </summary>
    void Awake()
    {
        InitShareIDs();
        _instance = this;
    }

    public Vector3 GetCameraPos()
    {
        return _camera.transform.position;
    }

    /// <summary>
    /// Waits 1.5 seconds after death. It then switches to Restart and broadcasts
    /// GAME_STATE_RESTART, but only if the state is still Dead.
    /// </summary>
    IEnumerator ChangeToRestartState()
    {
        yield return new WaitForSeconds(1.5f);
        if (Instance.CurrentState == GameState.Dead)
        {
            Instance.CurrentState = GameState.Restart;
            MessageHandler.Instance.notify(Messages.GAME_STATE_RESTART);
        }
        StopCoroutine("ChangeToRestartState");
    }

    public Canvas UIRoot
    {
        get { return _uiRoot; }
    }

    public Canvas ShareCanvas
    {
        get { return _shareCanvas; }
    }
    /// <summary>
    /// Static so that the static ReliveCallback can read it. It starts true, so a relive reply is
    /// ignored and ReliveRoutine does nothing unless the flag has been set to false first. Both of
    /// those methods set it back to true when they act, so only the first one handles a revive.
    /// </summary>
    static private bool _hasDealWithReborn = true;/// 是否已处理过复活
    /// <summary>
    /// The achievement being claimed. GetAchievementCallback sends these values with its messages
    /// and then resets both to -1, so they must be set before the claim request goes out.
    /// </summary>
    static private int _currentAchievementId = -1;
    static private int _currentAchievementProgress = -1;

    public int CurrentAchievementId
    {
        get { return _currentAchievementId; }
        set { _currentAchievementId = value; }
    }

    public int CurrentAchievementProgress
    {
        get { return _currentAchievementProgress; }
        set { _currentAchievementProgress = value; }
    }

    public bool HasComment
    {
        get { return _hasComment; }
        set { _hasComment = value; }
    }

    /// <summary>
    /// Static so that GetShareCallback can store the server's share_url.
    /// </summary>
    static private string _shareUrl = string.Empty;

    public string ShareUrl
    {
        get { return _shareUrl; }
        set { _shareUrl = value; }
    }



    public bool UserAgreementSwitch
    {
        get { return _userAgreementSwitch; }
        set { _userAgreementSwitch = value; }
    }

    public ShareSDK ShareSDK
    {
        get { return _ssdk; }
        set { _ssdk = value; }
    }


    public bool HasAlert
    {
        get { return _hasAlert; }
        set { _hasAlert = value; }
    }

    public string RankDesc
    {
        get { return _rankDesc; }
        set { _rankDesc = value; }
    }


    public static bool HasDealWithReborn
    {
        get { return _hasDealWithReborn; }
        set { _hasDealWithReborn = value; }
    }

    public bool HasDealedwithNoscore
    {
        get { return _hasDealedwithNoscore; }
        set { _hasDealedwithNoscore = value; }
    }


    public bool HasScoreCallback
    {
        get { return _hasScoreCallback; }
        set { _hasScoreCallback = value; }
    }


    public bool BackFromMission
    {
        get { return _backFromMission; }
        set { _backFromMission = value; }
    }


    public bool HasPopedUpAdBtn
    {
        get { return _hasPopedUpAdBtn; }
        set { _hasPopedUpAdBtn = value; }
    }

    public bool IsNewUser
    {
        get { return _isNewUser; }
        set { _isNewUser = value; }
    }

    public int NewCoin
    {
        get { return _newCoin; }
        set { _newCoin = value; }
    }

    public int NewUserAdCount
    {
        get { return _newUserAdCount; }
        set { _newUserAdCount = value; }
    }



    public void SetScrollSpeed(float speed)
    {
        _scrollSpeed = speed;
    }

    public float GetScrollSpeed()
    {
        return _scrollSpeed;
    }

    /// <summary>
    /// Starts the gradual restore in FixedUpdate rather than setting the speed at once.
    /// </summary>
    private void ScrollResume(params object[] objs)
    {
        _isScrollResume = true;
    }

    /// <summary>
    /// Stops scrolling immediately and cancels any restore in progress.
    /// </summary>
    private void ScrollPause(params object[] objs)
    {
        _isScrollResume = false;
        _scrollSpeed = 0f;
    }

    /// <summary>
    /// Closes the current gap between shots: it keeps the largest gap seen so far, then restarts
    /// the count from 0. With gaps of 1.2 s and then 0.8 s, _maxTimeInterval stays at 1.2.
    /// </summary>
    private void ShootIn(params object[] objs)
    {
        if (_timeInterval > _maxTimeInterval)
        {
            _maxTimeInterval = _timeInterval;
        }
        _timeInterval = 0f;
        _startedTimer = true;
    }


    /// <summary>
    /// Only persists the current CoinCount to PlayerPrefs; the sender of the message has already
    /// updated the balance. Messages without exactly two arguments are ignored. Each argument must
    /// parse as an int, or int.Parse throws.
    /// </summary>
    void CoinChanged(params object[] objs)
    {
        if (objs == null || objs.Length != 2) return;
        int coin = int.Parse(objs[0].ToString());
        int type = int.Parse(objs[1].ToString());

        PlayerPrefs.SetInt("Coin", Instance.CoinCount);
    }

    void OnDestroy()
    {
        MessageHandler.Instance.removeListener(Messages.SCROLL_RESUME, ScrollResume);
        MessageHandler.Instance.removeListener(Messages.SCROll_PAUSE, ScrollPause);

        MessageHandler.Instance.removeListener<int>(Messages.NORMAL_SHOOT, ShootIn);
        MessageHandler.Instance.removeListener<int>(Messages.SWISH_SHOOT, ShootIn);
        MessageHandler.Instance.removeListener<int, int>(Messages.COIN_CHANGED, CoinChanged);
        MessageHandler.Instance.removeListener(Messages.GET_COMMENT_COIN, GetCommentCoin);
    }

    /// <summary>
    /// Does not read the response. It records in PlayerPrefs that the name was changed, then
    /// broadcasts NAME_CHANGED.
    /// </summary>
    public void UpdateUserNickName(Hashtable response)
    {
        PlayerPrefs.SetString("ChangedName", "1");
        MessageHandler.Instance.notify(Messages.NAME_CHANGED);
    }

    /// <summary>
    /// Stores the new area when the reply's data holds one. It then refreshes top lists 1 and 2
    /// through RankInfoCallBack and announces AREA_CHANGED. A reply without a data entry makes
    /// data.Contains throw.
    /// </summary>
    public void UpdateUserArea(Hashtable response)
    {
        Hashtable data = (Hashtable)response["data"];
        if (data.Contains("area"))
        {
            string area = data["area"].ToString();
            Instance.Area = area;
            PlayerPrefs.SetString("Area", area);
        }

        Network.Instance.SendTopListRequest(1, Instance.RankInfoCallBack);
        Network.Instance.SendTopListRequest(2, Instance.RankInfoCallBack);
        
        MessageHandler.Instance.notify(Messages.AREA_CHANGED);
    }

    /// <summary>
    /// Handles a purchase verification reply. The server's total replaces the local balance, and
    /// the added amount is broadcast with the Order reason. A reply missing data or either key
    /// changes nothing.
    /// </summary>
    public static void VerifyCallback(Hashtable response)
    {
        Hashtable data = (Hashtable)response["data"];
        if (data != null && data.Contains("coin") && data.Contains("total_coin"))
        {
            int addCoin = int.Parse(data["coin"].ToString());
            int totalCoin = int.Parse(data["total_coin"].ToString());

            Instance.CoinCount = totalCoin;
            MessageHandler.Instance.notify<int, int>(Messages.COIN_CHANGED, addCoin, (int)CoinChangeType.Order);
        }
    }

    /// <summary>
    /// Asks the server for the comment reward. GetCommentRewardCallback handles the reply.
    /// </summary>
    public void ShowCommentReward()
    {
        Network.Instance.GetCommentReward(GetCommentRewardCallback);
    }

    /// <summary>
    /// Broadcasts COMMENT_SUCCESS three seconds after it starts.
    /// </summary>
    IEnumerator CommentReward()
    {
        yield return new WaitForSeconds(3f);
        MessageHandler.Instance.notify(Messages.COMMENT_SUCCESS);
    }

    /// <summary>
    /// Runs on GET_COMMENT_COIN, which GetCommentRewardCallback sends after a successful reward. It
    /// shows the success dialog in the current scene.
    /// </summary>
    void GetCommentCoin(params object[] objs)
    {
        UICommentSuccess success = Instantiate(Resources.Load("prefab/UI/UICommentSuccess", typeof(UICommentSuccess))) as UICommentSuccess;
        ScenesManager.Instance.CurrentScene().AddDialog(success.gameObject, "UICommentSuccess");
    }

    /// <summary>
    /// Records the click event, then sends the city code to the server only if it is exactly six
    /// characters long. UpdateUserArea handles the reply.
    /// </summary>
    void LocationUpdated(string cityCode)
    {
        TrackingManager.Instance.RecordEvent("rank.address.go", "clicked", "1");
        if (cityCode != null && cityCode.Length == 6)
        {
            Network.Instance.UpdateUserArea(cityCode, Instance.UpdateUserArea);
        }
    }

    /// <summary>
    /// 屏蔽词
    /// </summary>
    void LoadShieldWord()
    {
        // Reads one shielded word per line into _shieldWord, splitting on newline characters only
        // and dropping empty lines. If the read fails, the failure is logged and the list stays as
        // it was, which on start-up is empty, so IsNameValid then accepts every name.
        string[] lines = null;
        try
        {
            string fileText = FileReader.ReadFile("/Tables/shield_word.txt");
            lines = fileText.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        }
        catch (Exception)
        {
            Debug.LogWarning("Read file fail/Tables/shield_word.txt");
        }

        if (lines == null) return;

        for (int i = 0; i < lines.Length; i++)
        {
            _shieldWord.Add(lines[i]);
        }
    }

    /// <summary>
    /// Both delay methods start a coroutine by name. Each coroutine waits
    /// Configs.Instance.InterDelay seconds before sending its message.
    /// </summary>
    public void DelayShowRestartGame()
    {
        StartCoroutine("DelayRestartGame");
    }
    public void DelayShowMissionRestartGame()
    {
        StartCoroutine("DelayMissionRestartGame");
    }

    /// <summary>
    /// Each line of the table must hold at least ten space-separated numbers in the order assigned
    /// below. The fifth is a float parsed with the invariant culture, so a dot is the decimal
    /// separator on every device locale. Lines are split on carriage-return and newline pairs. Only
    /// the file read is guarded, so a short or non-numeric line throws out of Initialize.
    /// </summary>
    void LoadDifficulty()
    {
        string[] lines = null;
        try
        {
            string fileText = FileReader.ReadFile("/Tables/difficulty.txt");
            lines = fileText.Split(new string[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
        }
        catch (Exception)
        {
            Debug.Log("error"); 
            Debug.LogWarning("Read file fail/Tables/difficulty.txt");
        }

        if (lines == null) return;

        for (int i = 0; i < lines.Length; i++)
        {
            string[] seg = lines[i].Split(' ');
            Difficulty diff = new Difficulty();
            diff.ringCount = int.Parse(seg[0]);
            diff.offsetY = int.Parse(seg[1]);
            diff.lowAngle = int.Parse(seg[2]);
            diff.highAngle = int.Parse(seg[3]);
            diff.scale = float.Parse(seg[4], System.Globalization.CultureInfo.InvariantCulture);
            diff.normalPossible = int.Parse(seg[5]);
            diff.movingPossible = int.Parse(seg[6]);
            diff.rotationPossible = int.Parse(seg[7]);
            diff.falsePossible = int.Parse(seg[8]);
            diff.changePossible = int.Parse(seg[9]);
            _difficulties.Add(diff);
        }
    }


   

    /// <summary>
    /// Rejects a name that contains any shielded word as a substring, using the case-sensitive
    /// string.Contains. If the list is empty, every name passes.
    /// </summary>
    public bool IsNameValid(string name)
    {
        for (int i = 0; i < _shieldWord.Count; i++)
        {
            if (name.Contains(_shieldWord[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Handles a top-list reply: list_id 1 replaces the whole-server list, 2 the province list and
    /// 3 the city list. Any other id changes no list but is still sent with RANK_INFO_UPDATED. A
    /// code other than "200" does nothing.
    /// </summary>
    public void RankInfoCallBack(Hashtable response)
    {
        string code = response["code"].ToString();
        if (code == "200")
        { // 1 全服 2 省 3 城市
            Hashtable data = (Hashtable)response["data"];
            System.Collections.ArrayList list = (System.Collections.ArrayList)data["top_list"];
            int id = int.Parse(data["list_id"].ToString());
            switch (id)
            {
                case 1:
                    _totalRank = list;
                    break;
                case 2:
                    _provinceRank = list;
                    break;
                case 3:
                    _cityRank = list;
                    break;
            }
            MessageHandler.Instance.notify<int>(Messages.RANK_INFO_UPDATED, id);
        }
    }

    /// <summary>
    /// The count is stored under the key from TimeUtil.GetDateTimeKey, which AddLotteryTime also
    /// uses. With GetSkinLimit at 20, a stored count of 19 returns false and 20 returns true.
    /// </summary>
    public bool HasReachedLotteryLimit()
    {
        string dataKey = Scripts.Utils.TimeUtil.GetDateTimeKey();
        int times = PlayerPrefs.GetInt(dataKey, 0);
        if (times >= Instance.GetSkinLimit)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 增加抽奖次数
    /// </summary>
    public void AddLotteryTime()
    {
        // Uses the same key as HasReachedLotteryLimit, so each call moves that count one step
        // closer to the limit.
        string dataKey = Scripts.Utils.TimeUtil.GetDateTimeKey();
        int times = PlayerPrefs.GetInt(dataKey, 0);
        PlayerPrefs.SetInt(dataKey, times + 1);
    }

    public bool NeedShowCommentDialog()
    {
        return false;
    }

    /// <summary>
    /// Replaces the whole difficulty list with the server's rows. A row with fewer than ten entries
    /// still adds a Difficulty with default values, so the list keeps one entry per row. Here the
    /// float is parsed with float.Parse using the device's current culture.
    /// </summary>
    public void SetDifficulty(System.Collections.ArrayList diff)
    {
        _difficulties.Clear();
        for (int i = 0; i < diff.Count; i++)
        {
            System.Collections.ArrayList seg = (System.Collections.ArrayList)diff[i];
            Difficulty dif = new Difficulty();
            if (seg.Count >= 10)
            {
                dif.ringCount = int.Parse(seg[0].ToString());
                dif.offsetY = int.Parse(seg[1].ToString());
                dif.lowAngle = int.Parse(seg[2].ToString());
                dif.highAngle = int.Parse(seg[3].ToString());
                dif.scale = float.Parse(seg[4].ToString());
                dif.normalPossible = int.Parse(seg[5].ToString());
                dif.movingPossible = int.Parse(seg[6].ToString());
                dif.rotationPossible = int.Parse(seg[7].ToString());
                dif.falsePossible = int.Parse(seg[8].ToString());
                dif.changePossible = int.Parse(seg[9].ToString());
            }
            _difficulties.Add(dif);
        }
    }

    /// <summary>
    /// Stores the server's order id in PurchaseManager, starts the store purchase for the product
    /// already chosen in PurchaseManager.CurrentProductId, then hides the loading indicator.
    /// </summary>
    public static void CreateOrderResp(Hashtable response)
    {
        Hashtable data = (Hashtable)response["data"];
        string orderId = data["order_id"].ToString();
        PurchaseManager.Instance.CurrentOrderId = orderId;
        PurchaseManager.Instance.PurchaseWithProductId(PurchaseManager.Instance.CurrentProductId);
        WindowManager.Instance.HideLoadingProgress();
    }

    /// <summary>
    /// Hides the loading indicator first, so it closes on every outcome. A code other than 200
    /// stops here, and a reply with no code field is treated as success. The remaining coins
    /// replace the balance. The coin, achievement-coin and achievement-reward messages then go out
    /// before the claimed id and progress are reset to -1.
    /// </summary>
    public static void GetAchievementCallback(Hashtable response)
    {
        WindowManager.Instance.HideLoadingProgress();

        if (response.Contains("code"))
        {
            string code = response["code"].ToString();
            if (code != "200")
            {
                return;
            }
        }

        if (response.Contains("data"))
        {
            Hashtable data = (Hashtable)response["data"];
            int remainCoin = int.Parse(data["remain"].ToString());
            Instance.CoinCount = remainCoin;

            MessageHandler.Instance.notify<int, int>(Messages.COIN_CHANGED, 0, (int)CoinChangeType.Achievement);
            MessageHandler.Instance.notify<int, int>(Messages.GET_ACHIEVEMENT_COIN, _currentAchievementId, _currentAchievementProgress);
            MessageHandler.Instance.notify<int, int>(Messages.GET_ACHIEVEMENT_REWARD, _currentAchievementId, _currentAchievementProgress);
            _currentAchievementId = -1;
            _currentAchievementProgress = -1;
        }
    }

    

  
    

    /// <summary>
    /// Follows the same pattern as GetAchievementCallback: the loading indicator is hidden first,
    /// any code other than 200 stops, and the remaining coin total replaces the balance. It then
    /// sends COIN_CHANGED with the Comment reason and GET_COMMENT_COIN, which opens the success
    /// dialog through GetCommentCoin.
    /// </summary>
    public static void GetCommentRewardCallback(Hashtable response)
    {
        WindowManager.Instance.HideLoadingProgress();

        if (response.Contains("code"))
        {
            string code = response["code"].ToString();
            if (code != "200")
            {
                return;
            }
        }

        if (response.Contains("data"))
        {
            Hashtable data = (Hashtable)response["data"];
            int remainCoin = int.Parse(data["remain"].ToString());
            Instance.CoinCount = remainCoin;

            MessageHandler.Instance.notify<int, int>(Messages.COIN_CHANGED, 0, (int)CoinChangeType.Comment);
            MessageHandler.Instance.notify(Messages.GET_COMMENT_COIN);
        }
    }

    /// <summary>
    /// Stores the share link for ShareUrl and broadcasts it with today's reward and the total
    /// reward. A code other than 200 stops after the loading indicator is hidden.
    /// </summary>
    public static void GetShareCallback(Hashtable response)
    {
        WindowManager.Instance.HideLoadingProgress();

        if (response.Contains("code"))
        {
            string code = response["code"].ToString();
            if (code != "200")
            {
                return;
            }
        }

        if (response.Contains("data"))
        {
            Hashtable data = (Hashtable)response["data"];
            string share_url = data["share_url"].ToString();
            int todayReward = int.Parse(data["today_reward"].ToString());
            int totalReward = int.Parse(data["total_reward"].ToString());

            _shareUrl = share_url;
            MessageHandler.Instance.notify<string, int, int>(Messages.GET_SHARE_INFO, share_url, todayReward, totalReward);
        }
    }

    /// <summary>
    /// When the app returns to the foreground with _hasComment set, it requests the comment reward
    /// once and clears the flag, so a later resume does not ask again.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            if (_hasComment)
            {
                ShowCommentReward();
                _hasComment = false;
            }
        }
        else
        {
        }
    }

	////////// 网络消息待续返回方法 ///////////

    public static void DealWithAdConfigs(Hashtable response)
    {
        // Forwards the ad_order list to the Java ad layer as JSON, then sets the interstitial
        // score and game-count thresholds. Each of the two blocks runs only when its key is
        // present.
        Hashtable data = (Hashtable)response["data"];
        if (data.Contains("ad_order"))
        {
            System.Collections.ArrayList ad_order = (System.Collections.ArrayList)data["ad_order"];
            Hashtable adConfig = new Hashtable();
            adConfig.Add("ad_order", ad_order);
            using (AndroidJavaClass adUtil = new AndroidJavaClass("com.torlatia.jumpball.ad.ADUtil"))
            {
                if (adUtil != null)
                {
                    adUtil.CallStatic("setAdConfig", JSON.JsonEncode(adConfig));
                }
            }
        }

        if (data.Contains("condition"))
        {
            Hashtable condition = (Hashtable)data["condition"];
            Configs.Instance.InterAdScore = int.Parse(condition["score"].ToString());
            Configs.Instance.InterAdGameTime = int.Parse(condition["count"].ToString());
            Debug.LogWarning("torlatia_ad--------unity AdScore :" + Configs.Instance.InterAdScore);
            Debug.LogWarning("torlatia_ad--------unity InterAdGameTime :" + Configs.Instance.InterAdGameTime);
        }
    }
    /// <summary>
    /// Applies the server configuration in one pass. Sections are processed in this order: physics
    /// and scroll values, share settings, ad switches and thresholds, store goods, common limits,
    /// activity windows, the store switch and difficulty rows. Every key read without a ContainsKey
    /// check must be present, or the method throws part-way through. Sections before the failing
    /// read stay applied and the ones after it do not.
    /// </summary>
    public static void DealWithConfigs(Hashtable response)
    {
        Hashtable data = (Hashtable)response["data"];

        Hashtable gameConfig = (Hashtable)data["game_config"];
        float scrollSpeed = float.Parse(gameConfig["scroll_speed"].ToString());
        float gravityScale = float.Parse(gameConfig["gravity_scale"].ToString());
        float upSpeed = float.Parse(gameConfig["up_speed"].ToString());
        float linearDrag = float.Parse(gameConfig["linear_drag"].ToString());
        float angularDrag = float.Parse(gameConfig["angular_drag"].ToString());
        float fraction = float.Parse(gameConfig["fraction"].ToString());
        float reboundness = float.Parse(gameConfig["reboundness"].ToString());
        float restoreSpeed = float.Parse(gameConfig["restore_speed"].ToString());

        Configs.Instance.ScrollSpeed = scrollSpeed;
        Configs.Instance.GravityScale = gravityScale;
        Configs.Instance.UpSpeed = upSpeed;
        Configs.Instance.LinearDrag = linearDrag;
        Configs.Instance.AngularDrag = angularDrag;
        Configs.Instance.Fraction = fraction;
        Configs.Instance.Reboundness = reboundness;
        Configs.Instance.RestoreSpeed = restoreSpeed;
        // Saves only after all eight values have been set, so a failed parse above leaves the
        // saved config unchanged.
        Configs.Instance.SaveConfig();

        Hashtable shareConfig = (Hashtable)data["share_config"];
        string qrCodeUrl = shareConfig["qr_code_url"].ToString();
        int share_per_reward = int.Parse(shareConfig["share_per_reward"].ToString());
        int share_reward_day_limit = int.Parse(shareConfig["share_reward_day_limit"].ToString());
        int share_reward_week_limit = int.Parse(shareConfig["share_reward_week_limit"].ToString());
        if (shareConfig.Contains("subtitle"))
        {
            Configs.Instance.SubTitle = shareConfig["subtitle"].ToString();
        }
        else
        {
            Configs.Instance.SubTitle = "这个游戏只需要点点点，但我仍然玩出了骚操作！2017超魔性的球，等你来挑战！";
        }
        // Stays 0 when the server sends no picture_share_coin.
        int share_pic_coin = 0;
        if (shareConfig.Contains("picture_share_coin"))
        {
            share_pic_coin = int.Parse(shareConfig["picture_share_coin"].ToString());
        }
        //分享文案
        System.Collections.ArrayList tempList = (System.Collections.ArrayList)shareConfig["share_text_list"];
        List<string> tempContent = new List<string>();
        for (int i = 0; i < tempList.Count; i++)
        {
            tempContent.Add(tempList[i].ToString());
        }
        Configs.Instance.ShareContent = tempContent;
        Configs.Instance.SharePerReward = share_per_reward;
        Configs.Instance.ShareRewardDayLimit = share_reward_day_limit;
        Configs.Instance.ShareRewardWeekLimit = share_reward_week_limit;
        Configs.Instance.QrCodeUrl = qrCodeUrl;
        Configs.Instance.SharePicCoin = share_pic_coin;

        //广告
        Hashtable ad_config = (Hashtable)data["ad_config"];
        Hashtable interstitial_condition = (Hashtable)ad_config["interstitial_condition"];
        // These (int) unboxing casts need the decoded JSON value to be a boxed int. A boxed long,
        // double or string throws InvalidCastException, unlike the int.Parse(ToString()) reads
        // around them.
        int ad_score = (int)interstitial_condition["score"];
        int ad_gameTime = (int)interstitial_condition["game_times"];
        int min_score = int.Parse(interstitial_condition["min_score"].ToString());
        GameManager.Instance.NewUserAdCount = (int)interstitial_condition["new_user_count"];
        GameManager.Instance.MinAdScore = min_score;
        int ad_score_v2 = int.Parse(interstitial_condition["ad_score"].ToString());
        Hashtable ad_switch = (Hashtable)ad_config["ad_switch"];
        string heyzap = ad_switch["heyzap"].ToString();

        // Ads are on only when the switch value is exactly "1".
        AdManager.Instance.IsAdOpen = heyzap == "1";

        //商品
        Hashtable order_config = (Hashtable)data["order_config"];
        System.Collections.ArrayList remove_ad = (System.Collections.ArrayList)order_config["remove_ad"];
        System.Collections.Generic.List<string> all_ids = new List<string>();
        // Both goods lists are appended to Configs.Instance.Goods in order, remove_ad first, with
        // their store product ids collected in all_ids.
        for (int i = 0; i < remove_ad.Count; i++)
        {
            Configs.Good good = new Configs.Good();
            good.source_config = JSON.JsonEncode((Hashtable)remove_ad[i]);
            good.id = ((Hashtable)remove_ad[i])["goods_id"].ToString();
            good.apple_product_id = ((Hashtable)remove_ad[i])["apple_product_id"].ToString();
            good.price = (int)((Hashtable)remove_ad[i])["goods_price"];
            good.coin = (int)((Hashtable)remove_ad[i])["coin"];
            good.name = ((Hashtable)remove_ad[i])["goods_name"].ToString();
            all_ids.Add(good.apple_product_id);
            Configs.Instance.Goods.Add(good);
        }

        System.Collections.ArrayList goods_config = (System.Collections.ArrayList)data["goods_config"];
        for (int i = 0; i < goods_config.Count; i++)
        {
            Configs.Good good = new Configs.Good();
            good.source_config = JSON.JsonEncode((Hashtable)goods_config[i]);
            good.id = ((Hashtable)goods_config[i])["goods_id"].ToString();
            good.apple_product_id = ((Hashtable)goods_config[i])["apple_product_id"].ToString();
            good.price = (int)((Hashtable)goods_config[i])["goods_price"];
            good.coin = (int)((Hashtable)goods_config[i])["coin"];
            good.name = ((Hashtable)goods_config[i])["goods_name"].ToString();
            all_ids.Add(good.apple_product_id);
            Configs.Instance.Goods.Add(good);
        }

        // The interstitial delay is read only for these two channels. Other channels keep the
        // InterDelay that Configs already holds, which DelayRestartGame and
        // DelayMissionRestartGame wait on.
        if (Configs.Instance.ChannelID == "ali" || Configs.Instance.ChannelID == "official")
        {
            if (ad_config.ContainsKey("interstitial_delay"))
            {
                Configs.Instance.InterDelay = float.Parse(ad_config["interstitial_delay"].ToString());
            }
        }

        Hashtable commonCongfig = (Hashtable)data["common_config"];
        int get_skin_limit = int.Parse(commonCongfig["get_skin_limit"].ToString());
        MissionManager.Instance.LevelRelieveCoin = int.Parse(commonCongfig["level_relive_coin"].ToString());
        string user_agreement_switch = commonCongfig["user_agreement_switch"].ToString();
        Configs.Instance.CommentLimit = int.Parse(commonCongfig["comment_score"].ToString());
        GameManager.Instance.UserAgreementSwitch = user_agreement_switch == "1";

        //评论引导
        string commentGuideConfig = commonCongfig["comment_guide"].ToString();
        Configs.Instance.CommentSwitch = commentGuideConfig == "1";

        Hashtable activityConfig = (Hashtable)data["activity_switch"];
        System.Collections.ArrayList currentIds = (System.Collections.ArrayList)activityConfig["current"];

        System.Collections.ArrayList times = new System.Collections.ArrayList();
        if (activityConfig.ContainsKey("time"))
        {
            times = (System.Collections.ArrayList)activityConfig["time"];
        }

        for (int i = 0; i < currentIds.Count && i < times.Count; i++)
        {
            ActivityInfo info = new ActivityInfo();
            info.activityId = int.Parse(currentIds[i].ToString());

            // The "time" list is indexed in step with "current"; an id without a time entry is
            // skipped.
            Hashtable time = (Hashtable)times[i];
            info.startTime = time["start"].ToString();
            info.endTime = time["end"].ToString();
            _activityInfos.Add(info);
        }

        // Activity 2 counts as running when its start and end, parsed as long timestamps, bracket
        // the current timestamp from TimeUtil. Both bounds are exclusive.
        long currentTime = Scripts.Utils.TimeUtil.GetTimeStamp(true);
        for (int i = 0; i < _activityInfos.Count; i++)
        {
            if (_activityInfos[i].activityId == 2)
            {
                //在活动时间内开启限时优惠活动
                if (long.Parse(_activityInfos[i].startTime) < currentTime && long.Parse(_activityInfos[i].endTime) > currentTime)
                {
                    Configs.Instance.IsChargeGiftOpen = true;
                }
            }
        }
        Configs.Instance.IsChargeGiftOpen = true;

        MessageHandler.Instance.notify(Messages.CHARGE_GIFT_UPDATE);


        Configs.Instance.IsInReview = false;

        // Only the exact value "1" opens the store.
        string store_switch = data["store_switch"].ToString();
        Instance.StoreSwitch = store_switch == "1";

        if (Configs.Instance.IsInReview)
        {
            Instance.StoreSwitch = true;
        }

        int reviveCoin = int.Parse(commonCongfig["relive_coin"].ToString());

        Configs.Instance.ReliveCoin = reviveCoin;
        Instance.GetSkinLimit = get_skin_limit;

        //难度调整
        // With no "difficulty_v2" entry the difficulties loaded from the local table are kept.
        if (gameConfig.ContainsKey("difficulty_v2"))
        {
            Instance.SetDifficulty((System.Collections.ArrayList)gameConfig["difficulty_v2"]);
        }

    }

    /// <summary>
    /// Handles the login reply. It first requests the config and the ad config, then stores the
    /// user's id, session, name and area and announces new-user coins. It then merges coins, best
    /// score, skins, completed challenges, ad state and achievements with the local data.
    /// </summary>
    public static void LoginCallback(Hashtable response)
    {
        Network.Instance.RequestConfig(DealWithConfigs);
        Network.Instance.RequestAdConfig(DealWithAdConfigs);
        Hashtable data = (Hashtable)response["data"];

        Hashtable userInfo = (Hashtable)data["user_info"];

        // 更新本地数据
        Instance.UserId = userInfo["uid"].ToString();
        Instance.SessionId = data["sid"].ToString();
        Instance.NickName = userInfo["nickname"].ToString();
        Instance.Area = userInfo["area"].ToString();

        int new_coin = int.Parse(data["new_coin"].ToString());
        if (new_coin > 0)
        {
            Instance.IsNewUser = true;
            Instance.NewCoin = new_coin;
            MessageHandler.Instance.notify(Messages.NEW_USER_REWARD, new_coin);
        }

        Hashtable user_currency = (Hashtable)data["user_currency"];
        string coin = user_currency["coin"].ToString();
        // A coin value of "-" means the server holds no balance, so the local count is uploaded
        // instead. Otherwise a numeric value replaces the local count, and a non-numeric one
        // leaves it unchanged.
        if (coin == "-")
        {
            Network.Instance.UpdateUserCoin(Instance.CoinCount, null);
        }
        else
        {
            int intCoin = 0;
            if (int.TryParse(coin, out intCoin))
            {
                Instance.CoinCount = intCoin;
                MessageHandler.Instance.notify<int, int>(Messages.COIN_CHANGED, 0, 0);
            }
        }

        int score = int.Parse(userInfo["score"].ToString());
        // The best score only rises. A server score of 120 against a stored 100 replaces it, while
        // a server score of 80 leaves the 100.
        if (score > PlayerPrefs.GetInt("BestScore", 0))
        {
            Instance.BestScore = score;
            MessageHandler.Instance.notify(Messages.BEST_SCORE_UPDATED);
            PlayerPrefs.SetInt("BestScore", score);
        }
        PlayerPrefs.SetString("NickName", Instance.NickName);
        System.Collections.ArrayList user_skin = (System.Collections.ArrayList)data["user_skin"];
        List<Skin> serverSkins = new List<Skin>();
        for (int i = 0; i < user_skin.Count; i++)
        {
            Skin skin = SkinManager.Instance.GetSkinById(int.Parse(((Hashtable)user_skin[i])["skin_id"].ToString()));
            skin.time_stamp = ((Hashtable)user_skin[i])["time"].ToString();
            serverSkins.Add(skin);
        }
        // Server skins replace the local list only when there are more of them. The list is saved
        // in either case.
        if (serverSkins.Count > SkinManager.Instance.GetCurrentSkins().Count)
        {
            SkinManager.Instance.SetCurrentSkins(serverSkins);
        }
        SkinManager.Instance.SaveSkins();

        //开启的惊喜任务
        if (data.ContainsKey("challenge"))
        {
            System.Collections.ArrayList challenges = (System.Collections.ArrayList)data["challenge"];
            for (int i = 0; i < challenges.Count; i++)
            {
                MissionManager.Instance.AddCompleteMission(int.Parse(challenges[i].ToString()));
            }
        }

        if (data.ContainsKey("user_ad"))
        {
            Hashtable user_ad = (Hashtable)data["user_ad"];
            AdManager.Instance.RemainCount = 0;
        }

        if (data.ContainsKey("ad_state"))
        {
            AdManager.Instance.HasRemovedAd = data["ad_state"].ToString() != "0";
        }

        // A stored RemoveAd of 1 marks ads as removed even when the server says otherwise. The key
        // is then reset to 0 in every case.
        int removeAd = PlayerPrefs.GetInt("RemoveAd", 0);
        if (removeAd == 1)
        {
            AdManager.Instance.HasRemovedAd = true;
        }

        PlayerPrefs.SetInt("RemoveAd", 0);

        if (AdManager.Instance.HasRemovedAd)
        {
            AdManager.Instance.RemainCount = 0;
        }

        //成就
        System.Collections.ArrayList user_achieve = (System.Collections.ArrayList)data["user_achieve"];
        List<AchievementProgress> achievements = new List<AchievementProgress>();
        for (int i = 0; i < user_achieve.Count; i++)
        {
            AchievementProgress ap = new AchievementProgress();
            ap.id = int.Parse(((Hashtable)user_achieve[i])["achieve_id"].ToString());
            System.Collections.ArrayList tempInfo = (System.Collections.ArrayList)((Hashtable)user_achieve[i])["info"];

            // Each info entry is a two-item list read as progress, then level, both unboxed
            // directly as int.
            ap.progress = (int)tempInfo[0];
            ap.level = (int)tempInfo[1];
            achievements.Add(ap);
        }
        AchievementManager.Instance.UpdateAchievements(achievements);
        AchievementManager.Instance.SaveAchievementProgress();
    }

    /// <summary>
    /// Handles the server's reply to a paid revive. On 200 it acts only if this revive has not been
    /// handled yet. It then continues the game, marks the revive handled so ReliveRoutine stays
    /// quiet, and broadcasts the new balance with the revive cost. Any other code ends the round
    /// through UploadScore.
    /// </summary>
    public static void ReliveCallback(Hashtable response)
    {
        int code = int.Parse(response["code"].ToString());
        if (code == 200)
        {
            if (_hasDealWithReborn)
            {
                return;
            }

            MessageHandler.Instance.notify(Messages.CONTINUE_GAME);
            Hashtable data = (Hashtable)response["data"];
            int remainCoin = int.Parse(data["remain"].ToString());

            _hasDealWithReborn = true;
            Instance.CoinCount = remainCoin;
            MessageHandler.Instance.notify<int, int>(Messages.COIN_CHANGED, Configs.Instance.ReliveCoin, (int)CoinChangeType.Game);
        }
        else
        {
            Instance.UploadScore();
        }
    }

    public void UploadResult()
    {

    }

    public static void ActivityInfoCallback(Hashtable response)
    {
        int code = int.Parse(response["code"].ToString());
        if (code == 200)
        {
            Hashtable data = (Hashtable)response["data"];
        }
    }

    /// <summary>
    /// Fallback after a revive offer. If two seconds pass without the revive being handled, a
    /// nonzero MissionManager.CurrentMissionId shows the mission-fail window, and otherwise the
    /// score is uploaded. The revive is then marked handled, so a late ReliveCallback returns
    /// early.
    /// </summary>
    IEnumerator ReliveRoutine()
    {
        yield return new WaitForSeconds(2f);

        if (!_hasDealWithReborn)
        {
            if (MissionManager.Instance.CurrentMissionId != 0)
            {
                WindowManager.Instance.ShowMissionFail();
            }
            else
            {
                Instance.UploadScore();
            }
            _hasDealWithReborn = true;
        }

    }

    IEnumerator DelayRestartGame()
    {
        yield return new WaitForSeconds(Configs.Instance.InterDelay);
        MessageHandler.Instance.notify(Messages.DELAY_SHOW_RESTART_GAME);
    }

    IEnumerator DelayMissionRestartGame()
    {
        yield return new WaitForSeconds(Configs.Instance.InterDelay);
        MessageHandler.Instance.notify(Messages.DELAY_MISSION_RESTART_GAME);
    }

    public void StartReliveRoutine()
    {
        StartCoroutine("ReliveRoutine");
    }

    /// <summary>
    /// End-of-round entry point. It records achievements and starts the score upload, sends the
    /// unclaimed-reward upload when needed, then records the score tracking events.
    /// </summary>
    public void UploadScore()
    {
        RecordAchievement();
        UploadInfos();
        UploadAdjustEvent();

    }

    void UploadAdjustEvent()
    {
        // Sends at most one of the three score bands. A score of 35 sends SCORE_20, 40 sends
        // SCORE_40, 150 sends SCORE_100, and 19 or less sends nothing.
        if (Instance.Score() >= 20 && Instance.Score() < 40)
        {
            TrackingManager.Instance.RecordEventOneTime(TrackingManager.AdTrackingType.SCORE_20);
        }
        else if (Instance.Score() >= 40 && Instance.Score() < 100)
        {
            TrackingManager.Instance.RecordEventOneTime(TrackingManager.AdTrackingType.SCORE_40);
        }
        else if (Instance.Score() >= 100)
        {
            TrackingManager.Instance.RecordEventOneTime(TrackingManager.AdTrackingType.SCORE_100);
        }
    }

    /// <summary>
    /// Uploads achievements only when AchievementManager reports a reward not yet taken.
    /// </summary>
    void UploadInfos()
    {
        if (AchievementManager.Instance.HasUnTakenReward())
        {
            Network.Instance.UpLoadAchievement(null);
        }
    }

    /// <summary>
    /// Feeds this round's figures into the achievement counters, then starts the score upload and
    /// its timeout. Both upload flags are cleared before the request, so this round starts with
    /// neither a reply nor a timeout recorded. MaxTimeInterval is truncated to whole seconds for
    /// the achievement and then zeroed.
    /// </summary>
    void RecordAchievement()
    {
        // 记录最高分
        AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.SingleGameHighScore, Instance.Score());

		//记录单局旋转
		AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.SingleGameSwish, DataManager.Instance.SingleGameSwish);
        
        //记录累计旋转
        AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.TotalSwish, DataManager.Instance.TotalSwishTime);

        //记录当前开局的旋转次数
        AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.SingleGameSwishContinuity, DataManager.Instance.MaxSwishContinuely);

		//记录总得分
		AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.TotalScore, Instance.TotalScore);

		// 增加累计分数
        AchievementManager.Instance.AddScore(Instance.Score());

        //增加不同的皮肤得分
        AchievementManager.Instance.AddSkinScore(SkinManager.Instance.SelectedSkinId, Instance.Score());

        //记录死亡方式
        AchievementManager.Instance.AddDeadMethod(DataManager.Instance.CurrentDeadMethod);

        // 记录不滚环 得分；
        AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.NoSwishScore, DataManager.Instance.NoSwishScore);

        // 记录间隔时间
        AchievementManager.Instance.UpdateAchievementProgress(Achievement.AchivementType.TimeBetweenTwoRings, (int)Instance.MaxTimeInterval);

        TrackingManager.Instance.RecordEvent("game.skin", "skinId", SkinManager.Instance.SelectedSkinId.ToString());

        _hasDealedwithNoscore = false;
        HasScoreCallback = false;
        Network.Instance.UpLoadScore(DataManager.Instance.CurrentDeadMethod, UpLoadScoreCallback);
        StartCoroutine("NoScoreCallback");

        AchievementManager.Instance.SaveAchievementProgress();
        Instance.MaxTimeInterval = 0f;
    }

    /// <summary>
    /// Timeout half of the score upload. If no reply has arrived 1.5 s after RecordAchievement, it
    /// opens the restart dialog itself and sets HasDealedwithNoscore, so a late UpLoadScoreCallback
    /// does not open the dialog again.
    /// </summary>
    IEnumerator NoScoreCallback()
    {
        yield return new WaitForSeconds(1.5f);
        if (!HasScoreCallback)
        {
            HasDealedwithNoscore = true;
            WindowManager.Instance.ShowRestartGameDialog();
        }
    }

    /// <summary>
    /// Reply half of the score upload. It stores the rank text and description and marks the reply
    /// as received, so the timeout stays quiet. It opens the restart dialog unless the timeout
    /// already did. A reply arriving after 1.5 s still updates RankStr and RankDesc.
    /// </summary>
    private void UpLoadScoreCallback(Hashtable response)
    {
        Hashtable data = (Hashtable)response["data"];
        string rank = data["rank"].ToString();
        string desc = data["desc"].ToString();
        HasScoreCallback = true;
        Instance.RankStr = rank;
        Instance.RankDesc = desc;

        if (!HasDealedwithNoscore)
        {
            WindowManager.Instance.ShowRestartGameDialog();
        }
    }

    /// <summary>
    /// Static so that the static DealWithConfigs can fill it. Entries are appended on each call.
    /// </summary>
    static List<ActivityInfo> _activityInfos = new List<ActivityInfo>();
    /// <summary>
    /// Set by Awake and read through Instance.
    /// </summary>
    static GameManager _instance = null;
}
