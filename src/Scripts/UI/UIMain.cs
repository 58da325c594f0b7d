/*
 * Drives the main menu screen. Start wires each button to its handler, subscribes to global
 * messages, fills in the best score, coins, ball skin and red points, scales the ball to the
 * screen, and records the resting x of each sliding panel. Message handlers and clicks then
 * refresh parts of the screen or open other panels. UIOperateBegin and UIOperateOver slide the
 * panels off to the left and back, guarded by two static flags, and the looping wing sequence is
 * killed on the way out and rebuilt on the way back. OnDestroy removes every subscription and
 * resets the flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Scripts.Core.Message;
using Scripts.Core.Scene;
using Scripts.Core.Resource;

namespace Scripts.UI
{
    // UI主界面
    public class UIMain : MonoBehaviour
    {
        /// <summary>
        /// 开始游戏按钮
        /// </summary>
        public Button _btnStartGame;
        /// <summary>
        /// 游戏配置按钮
        /// </summary>
        public Button _configBtn;
        /// <summary>
        /// 最好成绩文本
        /// </summary>
        public Text _bestScore;
        /// <summary>
        /// 成就列表按钮
        /// </summary>
        public Button _btnAchivement;
        /// <summary>
        /// 皮肤列表按钮
        /// </summary>
        public Button _btnSkin;
        /// <summary>
        /// 拥有的金币文本
        /// </summary>
        public Text _coin;
        /// <summary>
        /// 当前使用的小球皮肤
        /// </summary>
        public Image _ball;
        /// <summary>
        /// SetupBallAnimation indexes [0] and [1], so at least two wing images must be assigned.
        /// RefreshBall gives all of them the same sprite.
        /// </summary>
        public Image[] _wings;
        /// <summary>
        /// This is the target of the looping wing sequence, which rotates and pulse-scales it.
        /// </summary>
        public GameObject _ballNode;
        /// <summary>
        /// 获取金币按钮
        /// </summary>
        public Button _btnCharge;
        /// <summary>
        /// 帮助按钮
        /// </summary>
        public Button _btnQuestion;
        /// <summary>
        /// 分享按钮
        /// </summary>
        public Button _btnShare;
        /// <summary>
        /// 静音按钮
        /// </summary>
        public Button _btnMute;
        /// <summary>
        /// 关卡按钮
        /// </summary>
        public Button _btnMission;
        /// <summary>
        /// 优惠券按钮
        /// </summary>
        public GameObject _btnSale;
        /// <summary>
        /// 移除广告按钮
        /// </summary>
        public GameObject _btnRemoveAd;
        /// <summary>
        /// 静音切换图标
        /// </summary>
        public Image _imgMute;
        /// <summary>
        /// 成就的红点
        /// </summary>
        public Image _AchivementRedPoint;
        /// <summary>
        /// 成就完成的数量
        /// </summary>
        public Text _AchivementCountText;
        /// <summary>
        /// 成就的数量
        /// </summary>
        public int _AchivementCount;
        /// <summary>
        /// 皮肤的红点
        /// </summary>
        public Image _skinRedPoint;
        /// <summary>
        /// 关卡的红点
        /// </summary>
        public Image _missionRedPoint;

        // 小球的动画
        Sequence _wingSequence;

        /// <summary>
        /// The first child of this object must carry both a Button and an Image. The Button toggles
        /// vibration, and the Image shows its state.
        /// </summary>
        public GameObject _btnShake;

        // 保存皮肤红点坐标
        Vector3 _skinRedPointPos = Vector3.zero;
        // 保存成就红点坐标
        Vector3 _achievementRedPointPos = Vector3.zero;
        // 保存关卡红点坐标
        Vector3 _missionRedPointPos = Vector3.zero;

        //缩放比例
        public float tempScale = 1f;

        /// <summary>
        /// This duration is shared by the slide-out and slide-back tweens. It is static, so
        /// changing it affects every UIMain.
        /// </summary>
        public static float tweenTime = 0.3f;


        /// <summary>
        /// Static, so the flags outlive this instance and are shared by every UIMain. OnDestroy
        /// releases both, since a tween cut off by the destroy never completes.
        /// </summary>
        public static bool canOperaterBegin = true;
        /// <summary>
        /// This flag guards UIOperateOver the same way canOperaterBegin guards UIOperateBegin. It
        /// is cleared on entry and set again by the tweens' OnComplete.
        /// </summary>
        public static bool canOperaterBack = true;

        /// <summary>
        /// These panels slide horizontally together. Only their x is tweened, and y and z are kept.
        /// Start stores each one's resting x in originPosition.
        /// </summary>
        public GameObject[] dynamicDOMove;

        /// <summary>
        /// UIOperateOver zeroes the world rotation of this object and of its direct children before
        /// rebuilding the wing sequence.
        /// </summary>
        public GameObject ballNode;

        /// <summary>
        /// This maps each panel's ToString() text to its resting world x. It is filled once in
        /// Start, so the slide methods depend on Start having run first.
        /// </summary>
        private Dictionary<string, float> originPosition;

        // Use this for initialization
        void Start()
        {
            // 初始化动画
            _wingSequence = DOTween.Sequence();
            // 为游戏开始按钮添加事件
            EventTriggerListener.Get(_btnStartGame.gameObject).onClick += StartGameClicked;
            // 为配置按钮添加事件
            EventTriggerListener.Get(_configBtn.gameObject).onClick += ConfigBtnClicked;
            // 为成就列表按钮添加事件
            EventTriggerListener.Get(_btnAchivement.gameObject).onClick += AchivementBtnClicked;
            // 为皮肤列表按钮添加事件
            EventTriggerListener.Get(_btnSkin.gameObject).onClick += SkinBtnClicked;
            // 为充值按钮添加事件
            EventTriggerListener.Get(_btnCharge.gameObject).onClick += ChargeBtnClicked;
            // 为问题按钮添加事件
            EventTriggerListener.Get(_btnQuestion.gameObject).onClick += QuestionBtnClicked;
            // 为分享按钮添加事件
            EventTriggerListener.Get(_btnShare.gameObject).onClick += ShareBtnClicked;
            // 为静音按钮添加事件
            EventTriggerListener.Get(_btnMute.gameObject).onClick += MuteBtnClicked;
            // 为关卡按钮添加事件
            EventTriggerListener.Get(_btnMission.gameObject).onClick += MissionBtnClicked;
            // 为移除按钮添加事件
            EventTriggerListener.Get(_btnRemoveAd.gameObject).onClick += SaleBtnClicked;

            // The message handler holds delegates to this instance until OnDestroy removes them.
            // Any listener added here needs a matching removeListener there, with the same message
            // and the same generic form.
            MessageHandler.Instance.addListener(Messages.SKIN_CHANGED, SkinChanged);                 // 监听皮肤改变消息
            MessageHandler.Instance.addListener(Messages.BEST_SCORE_UPDATED, BestScoreUpdated);      // 监听获得最高记录消息
            // This is registered with the <int, int> form, so the removal in OnDestroy must use
            // the same type arguments. The handler ignores the payload and rereads
            // GameManager.Instance.CoinCount.
            MessageHandler.Instance.addListener<int, int>(Messages.COIN_CHANGED, CoinChanged);       // 监听金币改变消息
            MessageHandler.Instance.addListener(Messages.GET_ACHIEVEMENT_REWARD, AchievementRefreshed);// 监听成就完成消息
            MessageHandler.Instance.addListener(Messages.REFRESH_ACHIEVEMENT, AchievementRefreshed);   // 监听刷新成就消息
            MessageHandler.Instance.addListener(Messages.NEW_USER_REWARD, NewUserReward);            // 监听新用户奖励消息
            // These three messages let other screens trigger the slide methods through thin
            // wrappers. The wrappers drop the message arguments.
            MessageHandler.Instance.addListener(Messages.UIMainMove, UIOperateStart);
            MessageHandler.Instance.addListener(Messages.UIMainBack, UIOperateBack);
            MessageHandler.Instance.addListener(Messages.UIMissionExitMove, UIMissionQuitMove);

            MessageHandler.Instance.addListener(Messages.NEW_USER_REWARD, NewUserReward);        // 监听新用户奖励
            MessageHandler.Instance.addListener(Messages.CHARGE_GIFT_UPDATE, ChargeGiftUpdated); // 监听优惠券更新
            MessageHandler.Instance.addListener(Messages.CHARGE_GIFT_UPDATE, RemoveAdUpdated);   // 监听移除广告优惠券更新
            // 初始化界面信息
            _bestScore.text = PlayerPrefs.GetInt("BestScore", 0).ToString();
            // At startup the best score is read from the PlayerPrefs key "BestScore", with 0 if it
            // is absent. BestScoreUpdated later reads GameManager.Instance.BestScore instead.
            _coin.text = GameManager.Instance.CoinCount.ToString();

            // 初始化按钮状态和动画
            InitUI();

            //初始化红点动画
            InitAnimation();

            // 适配
            tempScale = (float)Screen.height / (float)Screen.width / 1.8333334f;
            // InitUI above has already built the wing sequence with the field's value at that
            // point. Only later rebuilds, in UIOperateOver, use the ratio computed here. Example:
            // a 1080x1920 screen gives 1920/1080 = 1.778, and 1.778 / 1.8333334 = 0.97. That is
            // below 1, so the ball and wings shrink to 0.97. Screens that give 1 or more keep
            // their scale.
            if (tempScale < 1)
            {
                _ball.transform.localScale = new Vector3(tempScale, tempScale, tempScale);
                // Each wing gets the same uniform scale as the ball, so they stay in proportion.
                for (int i = 0; i < _wings.Length; ++i)
                {
                    _wings[i].transform.transform.localScale = new Vector3(tempScale, tempScale, tempScale);
                }
            }

            // 用户登录
            if (GameManager.Instance.SessionId == string.Empty)
            {
                // This runs only when no session id is held yet. Both requests report through the
                // same GameManager.LoginCallback.
                Network.Instance.SendVisitorLogin(GameManager.LoginCallback);
                Network.Instance.GetUserInfo(GameManager.LoginCallback);
            }

            // 更新皮肤红点
            UpdateSkinRedPoint();

            // 储存UI移动前的位置
            originPosition = new Dictionary<string, float>();
            // Dictionary.Add throws on a duplicate key. Two panels with the same name produce the
            // same ToString() text, so panel names must be unique.
            for (int i = 0; i < dynamicDOMove.Length; ++i)
            {
                originPosition.Add(dynamicDOMove[i].ToString(), dynamicDOMove[i].transform.position.x);
            }

            // VibrateChange is added before ShakeBtnImageChange, so on a click it runs first. The
            // icon then reads Configs.canVibrate after that call.
            _btnShake.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(Configs.VibrateChange);
            _btnShake.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(ShakeBtnImageChange);
            // This sets the vibration icon once at startup, before any click.
            transform.GetComponent<UIMain>().ShakeBtnImageChange();
        }

        /// <summary>
        /// 更新皮肤红点
        /// </summary>
        void UpdateSkinRedPoint()
        {
            // Every call hides the skin red point. Both Start and CoinChanged go through here.
            _skinRedPoint.gameObject.SetActive(false);
        }

        /// <summary>
        /// 动画红点初始化
        /// </summary>
        void InitAnimation()
        {
            // These are world positions captured once at startup. Each bobbing loop below moves
            // between the captured y and 10 units below it. If a red point is moved later, the
            // loop pulls it back to the old y.
            _skinRedPointPos = _skinRedPoint.transform.position;
            _achievementRedPointPos = _AchivementRedPoint.transform.position;
            _missionRedPointPos = _missionRedPoint.transform.position;

            //成就红点动画
            Sequence sequenceAchievement = DOTween.Sequence();
            // Each loop takes 0.5 s down and 0.5 s back, one second per cycle. SetLoops(-1)
            // repeats it for as long as the tween lives. These sequences are not stored in a
            // field.
            sequenceAchievement.Append(_AchivementRedPoint.transform.DOMoveY(_achievementRedPointPos.y - 10, 0.5f));
            sequenceAchievement.Append(_AchivementRedPoint.transform.DOMoveY(_achievementRedPointPos.y, 0.5f));
            sequenceAchievement.SetLoops(-1);

            //皮肤红点动画
            Sequence sequenceSkin = DOTween.Sequence();
            sequenceSkin.Append(_skinRedPoint.transform.DOMoveY(_skinRedPointPos.y - 10, 0.5f));
            sequenceSkin.Append(_skinRedPoint.transform.DOMoveY(_skinRedPointPos.y, 0.5f));
            sequenceSkin.SetLoops(-1);

            //关卡红点动画
            Sequence sequenceMission = DOTween.Sequence();
            sequenceMission.Append(_missionRedPoint.transform.DOMoveY(_missionRedPointPos.y - 10, 0.5f));
            sequenceMission.Append(_missionRedPoint.transform.DOMoveY(_missionRedPointPos.y, 0.5f));
            sequenceMission.SetLoops(-1);
        }

        /// <summary>
        /// 初始化按钮显示和动画
        /// </summary>
        void InitUI()
        {
            // RefreshBall sets the sprites before SetupBallAnimation starts rotating and scaling
            // the ball node.
            RefreshBall();
            SetupBallAnimation();
            RefreshBtns();
            RefreshPoint();

            // 重置广告状态
            AdManager.Instance.FetchRewardVideo();
        }

        /// <summary>
        /// 刷新底部按钮显示
        /// </summary>
        void RefreshBtns()
        {
            // IsChargeGiftOpen and HasRemovedAd together decide the sale button here.
            // ChargeGiftUpdated and RemoveAdUpdated repeat the same check.
            if (Configs.Instance.IsChargeGiftOpen && !AdManager.Instance.HasRemovedAd) // 优惠券开启并且没有看插播广告
            {
                // 显示优惠券广告
                _btnSale.gameObject.SetActive(true);
            }
            else
            {
                _btnSale.gameObject.SetActive(false);
            }
            _btnSale.gameObject.SetActive(false);
            // 设置音效按钮图标
            if (GameManager.Instance.IsMute)
            {
                // The mute icon follows GameManager.Instance.IsMute, and MuteBtnClicked calls back
                // here after toggling it.
                AssetRef.SetImage(_imgMute.GetComponent<Image>(), "Prefab/Items/icon_Mute");
            }
            else
            {
                AssetRef.SetImage(_imgMute.GetComponent<Image>(), "Prefab/Items/icon_Voice");
            }
        }

        /// <summary>
        /// 刷新关卡红点和成就红点的显示
        /// </summary>
        void RefreshPoint()
        {
            // 刷新成长目标按钮显示
            if (AchievementManager.Instance.HasUnTakenReward())
            {
                // The badge number comes from the PlayerPrefs key "achievementGetCount", with 0 if
                // it is absent. AchivementBtnClicked resets that count to 0.
                _AchivementRedPoint.gameObject.SetActive(true);
                _AchivementCountText.gameObject.SetActive(true);
                // 当前成长目标完成的数量
                _AchivementCountText.text = PlayerPrefs.GetInt("achievementGetCount") + string.Empty;
            }
            else
            {
                _AchivementRedPoint.gameObject.SetActive(false);
                _AchivementCountText.gameObject.SetActive(false);
            }
            //刷新关卡按钮显示
            //判读有没有完成所有关卡
            if (MissionManager.Instance.GetPlayedMissionCount() >= MissionManager.Instance.GetMissionCount())
            {
                //所有关卡都已完成
                _missionRedPoint.gameObject.SetActive(false);
            }
            else
            {
                //存在未完成的关卡
                _missionRedPoint.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 设置小球动画
        /// </summary>
        void SetupBallAnimation()
        {
            // Kill(false) stops the old sequence where it is, without jumping to its end values.
            // Start creates an empty sequence before InitUI, so this call has an object to kill on
            // the first run.
            _wingSequence.Kill(false);
            _wingSequence = DOTween.Sequence();
            // One loop of this sequence runs as follows. The ball node tilts to +30° over 0.8 s,
            // swings to -30° over 1.6 s, then returns to 0° over 0.8 s. It then pulses its scale
            // four times at 0.2 s each. That adds up to 0.8 + 1.6 + 0.8 + 0.8 = 4.0 s.
            _wingSequence.Append(_ballNode.transform.DOLocalRotate(new Vector3(0f, 0f, 30f), 0.8f));
            _wingSequence.Append(_ballNode.transform.DOLocalRotate(new Vector3(0f, 0f, -30f), 1.6f));
            // Join starts these wing rotations together with the -30° swing appended just before.
            // The wings flap at the start of that swing instead of after it.
            _wingSequence.Join(_wings[1].transform.DOLocalRotate(new Vector3(0f, 0f, 120f), 0.1f));
            _wingSequence.Join(_wings[1].transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f));
            _wingSequence.Join(_wings[0].transform.DOLocalRotate(new Vector3(0f, 0f, 120f), 0.1f));
            _wingSequence.Join(_wings[0].transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f));
            _wingSequence.Append(_ballNode.transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.8f));
            _wingSequence.Join(_wings[1].transform.DOLocalRotate(new Vector3(0f, 0f, 120f), 0.1f));
            _wingSequence.Join(_wings[1].transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f));
            _wingSequence.Join(_wings[0].transform.DOLocalRotate(new Vector3(0f, 0f, 120f), 0.1f));
            _wingSequence.Join(_wings[0].transform.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f));

            // The scale targets are multiplied by tempScale. Example: with tempScale 0.97 the node
            // pulses between 1.067 and 0.97.
            _wingSequence.Append(_ballNode.transform.DOScale(new Vector3(1.1f * tempScale, 1.1f * tempScale, 1.1f * tempScale), 0.2f));
            _wingSequence.Append(_ballNode.transform.DOScale(new Vector3(1.0f * tempScale, 1.0f * tempScale, 1.0f * tempScale), 0.2f));
            _wingSequence.Append(_ballNode.transform.DOScale(new Vector3(1.1f * tempScale, 1.1f * tempScale, 1.1f * tempScale), 0.2f));
            _wingSequence.Append(_ballNode.transform.DOScale(new Vector3(1.0f * tempScale, 1.0f * tempScale, 1.0f * tempScale), 0.2f));

            // This delays the sequence by 1 s before it starts.
            _wingSequence.SetDelay(1f);
            // -1 loops forever. The sequence is only stopped by Kill in UIOperateBegin and
            // OnDestroy, or when it is rebuilt.
            _wingSequence.SetLoops(-1);
        }

        /// <summary>
        /// 刷新小球显示
        /// </summary>
        void RefreshBall()
        {
            // SelectedSkinId must resolve to a skin, because its icon and wing paths are read
            // right away.
            Skin currentSkin = SkinManager.Instance.GetSkinById(SkinManager.Instance.SelectedSkinId);
            AssetRef.SetImage(_ball.GetComponent<Image>(), currentSkin.icon_normal);
            // This resizes the ball image to the pixel size of the new sprite. A skin change can
            // therefore change the ball's size.
            _ball.SetNativeSize();
            for (int i = 0; i < _wings.Length; ++i)
            {
                AssetRef.SetImage(_wings[i].GetComponent<Image>(), currentSkin.wing_path);
            }
        }

        /// <summary>
        /// 移除消息监听者
        /// </summary>
        void OnDestroy()
        {
            // Each removal mirrors a registration in Start, using the same message, handler and
            // generic form. Without them the message handler would keep calling into a destroyed
            // object.
            MessageHandler.Instance.removeListener<int, int>(Messages.COIN_CHANGED, CoinChanged);
            MessageHandler.Instance.removeListener(Messages.SKIN_CHANGED, SkinChanged);
            MessageHandler.Instance.removeListener(Messages.GET_ACHIEVEMENT_REWARD, AchievementRefreshed);
            MessageHandler.Instance.removeListener(Messages.REFRESH_ACHIEVEMENT, AchievementRefreshed);
            MessageHandler.Instance.removeListener(Messages.BEST_SCORE_UPDATED, BestScoreUpdated);
            MessageHandler.Instance.removeListener(Messages.NEW_USER_REWARD, NewUserReward);
            MessageHandler.Instance.removeListener(Messages.UIMainMove, UIOperateStart);
            MessageHandler.Instance.removeListener(Messages.UIMainBack, UIOperateBack);
            MessageHandler.Instance.removeListener(Messages.UIMissionExitMove, UIMissionQuitMove);
            MessageHandler.Instance.removeListener(Messages.NEW_USER_REWARD, NewUserReward);        // 移除新用户奖励监听
            MessageHandler.Instance.removeListener(Messages.CHARGE_GIFT_UPDATE, ChargeGiftUpdated); // 移除优惠券更新监听
            MessageHandler.Instance.removeListener(Messages.CHARGE_GIFT_UPDATE, RemoveAdUpdated);   // 移除移除广告优惠券更新监听
            // The wing loop is infinite, so it is killed here to stop it from tweening a destroyed
            // transform.
            _wingSequence.Kill(false);
            canOperaterBegin = true;
            canOperaterBack = true;
        }

        void Update()
        {
            //监听Android返回键
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // HasAlert stops repeated Escape presses from stacking exit alerts. It is set here
                // before the alert is created.
                if (!GameManager.Instance.HasAlert)
                {
                    TrackingManager.Instance.RecordEvent("game.keyback", "clicked", "1");
                    GameManager.Instance.HasAlert = true;
                    UIAlert alert = Instantiate(Resources.Load("prefab/UI/UIAlert", typeof(UIAlert))) as UIAlert;
                    // The false argument keeps the alert's local layout when it is reparented
                    // under the UI root.
                    alert.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
                }
            }

            // This runs every frame while the menu exists, so the banner ad stays hidden on this
            // screen.
            AdManager.Instance.HideBannerAd();
        }


        /// <summary>
        /// 皮肤改变时响应
        /// </summary>
        /// <param name="objs"></param>
        void SkinChanged(params object[] objs)
        {
            // RefreshBall only swaps the sprites. The running wing sequence keeps going.
            RefreshBall();
        }

        /// <summary>
        /// 成就更新时响应
        /// </summary>
        /// <param name="objs"></param>
        void AchievementRefreshed(params object[] objs)
        {
            RefreshPoint();
        }

        /// <summary>
        /// 最高记录更新时响应
        /// </summary>
        /// <param name="objs"></param>
        void BestScoreUpdated(params object[] objs)
        {
            _bestScore.text = GameManager.Instance.BestScore.ToString();
        }

        /// <summary>
        /// 新用户奖励时响应
        /// </summary>
        /// <param name="objs"></param>
        void NewUserReward(params object[] objs)
        {
            // The handler expects exactly one argument and ignores any other shape. That
            // argument's string form is parsed, so {200} gives 200 coins. A non-integer makes
            // int.Parse throw a FormatException.
            if (objs == null || objs.Length != 1) return;
            int giftCoinCount = int.Parse(objs[0].ToString());
            WindowManager.Instance.ShowNewUserReward(giftCoinCount);
        }

        /// <summary>
        /// 优惠券开启时响应
        /// </summary>
        /// <param name="objs"></param>
        void ChargeGiftUpdated(params object[] objs)
        {
            if (Configs.Instance.IsChargeGiftOpen && !AdManager.Instance.HasRemovedAd)
            {
                // 如果优惠券存在并且没有观看视频
                // 显示优惠券
                _btnSale.gameObject.SetActive(true);
            }
            else
            {
                _btnSale.gameObject.SetActive(false);
            }
            _btnSale.gameObject.SetActive(false);
        }

        /// <summary>
        /// 移除广告优惠券开启时响应 
        /// </summary>
        /// <param name="objs"></param>
        void RemoveAdUpdated(params object[] objs)
        {
            if (Configs.Instance.IsChargeGiftOpen && !AdManager.Instance.HasRemovedAd)
            {
                // 如果优惠券存在并且没有观看视频
                // 显示优惠券
                _btnSale.gameObject.SetActive(true);
            }
            else
            {
                _btnSale.gameObject.SetActive(false);
            }
            _btnSale.gameObject.SetActive(false);
        }

        void UIOperateBack(params object[] objs)
        {
            UIOperateOver();
        }

        void UIMissionQuitMove(params object[] objs)
        {
            UIMissionExitMove();
        }

        void UIOperateStart(params object[] objs)
        {
            UIOperateBegin();
        }


        /// <summary>
        /// 拥有的金币改变时响应
        /// </summary>
        /// <param name="objs"></param>
        void CoinChanged(params object[] objs)
        {
            // The text is reread from GameManager rather than taken from the message's two ints.
            _coin.text = GameManager.Instance.CoinCount.ToString();
            UpdateSkinRedPoint();
        }

        /// <summary>
        /// 开始游戏按钮事件
        /// </summary>
        /// <param name="obj"></param>
        public void StartGameClicked(GameObject obj)
        {
            // The state is set to Pause before the scene change.
            GameManager.Instance.CurrentState = GameManager.GameState.Pause;
            ScenesManager.Instance.ChangeScene("SceneGame");
        }

        /// <summary>
        /// 关卡按钮事件
        /// </summary>
        /// <param name="obj"></param>
        public void MissionBtnClicked(GameObject obj)
        {
            // The mission panel needs a connection. Offline, only a message box is shown.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                // Both flags are cleared before the panel opens, and the "MissionRedPoint" key is
                // set to 1.
                MissionManager.Instance.NeedShowMissionComplete = false;
                MissionManager.Instance.NeedShowMissionReward = false;
                PlayerPrefs.SetInt("MissionRedPoint", 1);
                GameManager.Instance.CurrentState = GameManager.GameState.Pause;
                // Unlike the other panels, this one is handed to the current scene with AddDialog
                // instead of being parented under the UI root.
                UIMission uiMission = Instantiate(Resources.Load("prefab/UI/UIMission", typeof(UIMission))) as UIMission;
                // 切换到挑战成长目标的场景
                ScenesManager.Instance.CurrentScene().AddDialog(uiMission.gameObject, "UIMission");
            }
            else
            {
                WindowManager.Instance.ShowMessageBox("当前没有网络连接，无法进入关卡模式!");
            }
        }

        /// <summary>
        /// 优惠券按钮事件
        /// </summary>
        /// <param name="obj"></param>
        public void SaleBtnClicked(GameObject obj)
        {
            WindowManager.Instance.ShowRemoveAd();
        }

        /// <summary>
        /// 游戏配置按钮事件
        /// </summary>
        /// <param name="obj"></param>
        public void ConfigBtnClicked(GameObject obj)
        {
            // This button opens the ranking panel UIRank, and only when online.
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                UIRank uiRank = Instantiate(Resources.Load("prefab/UI/UIRank", typeof(UIRank))) as UIRank;
                uiRank.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
            }
            else
            {
                WindowManager.Instance.ShowMessageBox("当前没有网络连接，无法浏览排行榜信息!");

            }
        }

        /// <summary>
        /// 成就按钮事件
        /// </summary>
        /// <param name="obj"></param>
        public void AchivementBtnClicked(GameObject obj)
        {
            // Opening the achievements panel resets the count that RefreshPoint shows on the
            // badge.
            PlayerPrefs.SetInt("achievementGetCount", 0);

            UIAchivement achievement = Instantiate(Resources.Load("prefab/UI/UIAchivement", typeof(UIAchivement))) as UIAchivement;
            achievement.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
        }

        /// <summary>
        /// 皮肤按钮事件
        /// </summary>
        /// <param name="obj"></param>
        public void SkinBtnClicked(GameObject obj)
        {
            // 点击皮肤按钮，皮肤红点关闭
            _skinRedPoint.gameObject.SetActive(false);

            UISkin skin = Instantiate(Resources.Load("prefab/UI/UISkin", typeof(UISkin))) as UISkin;
            skin.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
        }

        /// <summary>
        /// 充值按钮事件
        /// </summary>
        /// <param name="obj"></param>
        public void ChargeBtnClicked(GameObject obj)
        {
            // When StoreSwitch is true the charge window opens directly. Otherwise the button does
            // the same as the share button and needs a connection.
            if (GameManager.Instance.StoreSwitch) // 如果审核中
            {
                WindowManager.Instance.ShowCharge();
            }
            else
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    WindowManager.Instance.ShareForGift();
                }
                else
                {
                    WindowManager.Instance.ShowMessageBox("当前没有网络连接，无法进行分享!");
                }
            }
        }

        /// <summary>
        /// 静音按钮事件
        /// </summary>
        /// <param name="obj"></param>
        public void MuteBtnClicked(GameObject obj)
        {
            // The event is recorded only when switching from sound on to muted.
            if (!GameManager.Instance.IsMute)
            {
                TrackingManager.Instance.RecordEvent("home.music", "clicked", "1");
            }
            GameManager.Instance.IsMute = !GameManager.Instance.IsMute;
            // The new mute state is saved as 1 or 0 under "IsMute", and RefreshBtns then swaps the
            // icon.
            PlayerPrefs.SetInt("IsMute", GameManager.Instance.IsMute ? 1 : 0);
            RefreshBtns();
        }

        /// <summary>
        /// 分享按钮事件
        /// </summary>
        /// <param name="obj"></param>
        public void ShareBtnClicked(GameObject obj)
        {
            // The event is recorded before the connection check, so offline taps are tracked too.
            TrackingManager.Instance.RecordEvent("home.freecoin.show", "clicked", "1");

            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                WindowManager.Instance.ShareForGift();
            }
            else
            {
                WindowManager.Instance.ShowMessageBox("当前没有网络连接，无法进行分享!");
            }
        }

        /// <summary>
        /// 问题按钮事件
        /// </summary>
        /// <param name="obj"></param>
        public void QuestionBtnClicked(GameObject obj)
        {
            WindowManager.Instance.ShowGuide(UIGuide.GuideType.MainUI);
            TrackingManager.Instance.RecordEvent("home.help.show", "clicked", "1");
        }

        /// <summary>
        /// This slides every panel left by one screen width. Example: a panel resting at x 540 on a
        /// 1080-wide screen is snapped to 540 and then tweened to -540 over tweenTime.
        /// </summary>
        public void UIOperateBegin()
        {
            // While a previous slide-out is still running, further calls return early.
            if (canOperaterBegin == false)
            {
                return;
            }
            canOperaterBegin = false;
            for (int i = 0; i < dynamicDOMove.Length; ++i)
            {
                // Each panel is snapped to its recorded resting x first. The tween then always
                // starts from the same place, even if an earlier slide was cut short.
                dynamicDOMove[i].transform.position = new Vector3(
                    originPosition[dynamicDOMove[i].ToString()],
                    dynamicDOMove[i].transform.position.y,
                    dynamicDOMove[i].transform.position.z);
            }
            for (int i = 0; i < dynamicDOMove.Length; ++i)
            {
                // The first tween to finish sets the flag back to true. With an empty
                // dynamicDOMove no tween is made, so the flag stays false until OnDestroy.
                dynamicDOMove[i].transform.DOMoveX(dynamicDOMove[i].transform.position.x - Screen.width, tweenTime).OnComplete(() => { canOperaterBegin = true; });
            }
            // The wing loop stops while the menu is away. Kill(false) leaves the ball at whatever
            // angle it had, and UIOperateOver zeroes that angle later.
            _wingSequence.Kill(false);
        }

        /// <summary>
        /// This is the reverse of UIOperateBegin. Each panel is placed at its resting x minus one
        /// screen width, then tweened right by one screen width back to rest.
        /// </summary>
        public void UIOperateOver()
        {
            if (canOperaterBack == false)
            {
                return;
            }
            canOperaterBack = false;
            for (int i = 0; i < dynamicDOMove.Length; ++i)
            {
                dynamicDOMove[i].transform.position = new Vector3(
                    originPosition[dynamicDOMove[i].ToString()] - Screen.width,
                    dynamicDOMove[i].transform.position.y,
                    dynamicDOMove[i].transform.position.z);
            }
            for (int i = 0; i < dynamicDOMove.Length; ++i)
            {
                // The lambda sets the static canOperaterBack, so a second call is refused until a
                // tween completes.
                dynamicDOMove[i].transform.DOMoveX(dynamicDOMove[i].transform.position.x + Screen.width, tweenTime).OnComplete(() => { canOperaterBack = true; });
            }

            // The rotations are zeroed so that the rebuilt sequence starts from a level ball and
            // wings, whatever angle the killed sequence left.
            ballNode.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            for (int i = 0; i < ballNode.transform.childCount; ++i)
            {
                ballNode.transform.GetChild(i).transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            }
            SetupBallAnimation();
        }

        public void ShakeBtnImageChange()
        {
            // The vibrate flag is read from Configs.canVibrate, and the icon path is chosen from
            // it.
            if(Configs.canVibrate)
            {
                AssetRef.SetImage(_btnShake.transform.GetChild(0).GetComponent<Image>(), "Prefab/Items/shake");
            }
            else
            {
                AssetRef.SetImage(_btnShake.transform.GetChild(0).GetComponent<Image>(), "Prefab/Items/noshake");
            }    
        }

        /// <summary>
        /// This shifts each panel left by one screen width instantly, from its current x. There is
        /// no tween and no canOperater flag involved. Example: a panel at 540 on a 1080-wide screen
        /// jumps to -540.
        /// </summary>
        public void UIMissionExitMove()
        {
            for (int i = 0; i < dynamicDOMove.Length; ++i)
            {
                dynamicDOMove[i].transform.position = new Vector3(
                    dynamicDOMove[i].transform.position.x - Screen.width,
                    dynamicDOMove[i].transform.position.y,
                    dynamicDOMove[i].transform.position.z);
            }
        }


    }
}
