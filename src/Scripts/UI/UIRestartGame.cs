/*
 * Runs the end-of-game result dialog. Start keeps the object hidden, wires the buttons, and fills
 * in the score, rank and new-record display. It slides one promo button to WeightPoint, rotating
 * the choice across games through the "currentIndex" PlayerPrefs value. The dialog then shows at
 * once, shows after an interstitial through the DELAY_SHOW_RESTART_GAME message, or stays hidden
 * while a reward ad plays. Banner ads stay hidden while it exists, and OnDestroy clears the rank
 * text and ad module type.
 */
using DG.Tweening;
using Scripts.Core.Message;
using Scripts.Core.Resource;
using Scripts.Core.Scene;
using UnityEngine;
using UnityEngine.UI;


namespace Scripts.UI
{
    public class UIRestartGame : MonoBehaviour
    {
        public Button _btnRestart;
        public Button _btnHome;
        public Text _scoreNoDesc;
        public Button _btnShare;

        public Text _rankTxt;
        public GameObject _ScoreTitle;
        public GameObject _newRecord;

        public Button _getNewSkin;
        public Button _getNewAchivement;
        public Button _getFreeCoin;
        public Button _goToLevels;
        public Transform WeightPoint;

        public Text _scoreShow;
        /// <summary>
        /// Rotation slot read from PlayerPrefs (default 2) and written back in Start; it chooses
        /// the next game's promo button.
        /// </summary>
        private int currentIndex;

        // Use this for initialization
        void Start()
        {
            // The dialog starts hidden, so none of the setup below shows until a show path
            // reactivates it.
            gameObject.SetActive(false);
            EventTriggerListener.Get(_btnRestart.gameObject).onClick += RestartBtnClicked;
            EventTriggerListener.Get(_btnHome.gameObject).onClick += HomeBtnClicked;
            EventTriggerListener.Get(_btnShare.gameObject).onClick += ShareBtnClicked;

            EventTriggerListener.Get(_getNewSkin.gameObject).onClick += BtnGetNewSkinClicked;
            EventTriggerListener.Get(_getNewAchivement.gameObject).onClick += BtnGetNewAchivementClicked;
            EventTriggerListener.Get(_getFreeCoin.gameObject).onClick += BtnGetFreeCoinClicked;
            EventTriggerListener.Get(_goToLevels.gameObject).onClick += BtnGoToLevelsClicked;

            // ShowCurrentDialog reactivates the dialog when this message arrives. That is the only
            // way it appears after an interstitial.
            MessageHandler.Instance.addListener(Messages.DELAY_SHOW_RESTART_GAME, ShowCurrentDialog);
            _scoreShow.text = GameManager.Instance.Score().ToString();

            // Promo priority runs new achievements, then levels for slot 2, then free coins for
            // slot 0 with a ready ad, then skins if a lottery is affordable, else levels. From the
            // default: the first game shows levels and stores 0; the next, with an ad ready, shows
            // free coins and stores 1. The game after that shows skins and stores 2 if 50 coins
            // cover a normal lottery or 150 a special one; otherwise it shows levels and stores 0.
            currentIndex = PlayerPrefs.GetInt("currentIndex",2);
            _scoreNoDesc.text = GameManager.Instance.Score().ToString();
            //新版本解锁成就
            if (AchievementManager.Instance.CurrentAchievementCount <
                AchievementManager.Instance.GetAchievementCount())
            {
                
                // The chosen button tweens its x to WeightPoint over 0.3 s; the other promo
                // buttons stay where they are.
                _getNewAchivement.gameObject.transform.DOMoveX(WeightPoint.position.x, 0.3f);
            }
            else if (currentIndex == 2)
            {
                _goToLevels.gameObject.transform.DOMoveX(WeightPoint.position.x, 0.3f);
                PlayerPrefs.SetInt("currentIndex", 0);
            }

            else if (currentIndex == 0 && AdManager.Instance.RemainCount > 0 &&
                !GameManager.Instance.HasPopedUpAdBtn
                && AdManager.Instance.IsRewardVideoAdAvailable(AdManager.ModuleType.Result))
            {
                Network.Instance.ReportRecommendPerform(3, (int)Configs.GameAdPlayState.Ready);
                _getFreeCoin.gameObject.transform.DOMoveX(WeightPoint.position.x, 0.3f);
                // HasPopedUpAdBtn blocks this button until the skin branch resets it. Since this
                // branch needs slot 0, currentIndex += 1 stores 1.
                GameManager.Instance.HasPopedUpAdBtn = true;
                PlayerPrefs.SetInt("currentIndex", currentIndex += 1);
            }
            else if ((GameManager.Instance.CoinCount >= 50 && SkinManager.Instance.CanLottery(LotteryType.Normal)) ||
                     (GameManager.Instance.CoinCount >= 150 && SkinManager.Instance.CanLottery(LotteryType.Special)))

            {
                _getNewSkin.gameObject.transform.DOMoveX(WeightPoint.position.x, 0.3f);

                GameManager.Instance.HasPopedUpAdBtn = false;
                PlayerPrefs.SetInt("currentIndex", 2);
            }
            else
            {
                _goToLevels.gameObject.transform.DOMoveX(WeightPoint.position.x, 0.3f);
                PlayerPrefs.SetInt("currentIndex", 0);
            }
            // Storing the current achievement count keeps the achievement button from returning
            // next game unless more achievements unlock.
            AchievementManager.Instance.CurrentAchievementCount = AchievementManager.Instance.GetAchievementCount();

            // A non-empty rank description shows the rank text plus _scoreShow; otherwise only
            // _scoreNoDesc shows the score.
            if (GameManager.Instance.RankDesc != string.Empty)
            {
                _rankTxt.gameObject.SetActive(true);
                _rankTxt.text = GameManager.Instance.RankDesc;
                _scoreShow.gameObject.SetActive(true);
                _scoreNoDesc.gameObject.SetActive(false);
            }
            else
            {
                _rankTxt.gameObject.SetActive(false);
                _scoreShow.gameObject.SetActive(false);
                _scoreNoDesc.gameObject.SetActive(true);
            }
            if (GameManager.Instance.IsNewRecord)
            {
                _newRecord.gameObject.SetActive(true);
                _ScoreTitle.gameObject.SetActive(false);
                SoundManager.instance.PlayAudioEffect("newrecord");
            }
            else
            {
                _newRecord.gameObject.SetActive(false);
                _ScoreTitle.gameObject.SetActive(true);
            }
            TrackingManager.Instance.RecordEvent("share_for_score_show", "clicked", "1");
            // During a reward ad the dialog stays hidden. Otherwise it shows now if the comment
            // dialog is needed or no interstitial appears, and waits for DELAY_SHOW_RESTART_GAME
            // when one is shown.
            if (!AdManager.Instance.IsPlayingAd)
            {
                if (!GameManager.Instance.NeedShowCommentDialog())
                {
                    if (AdManager.Instance.ShowInterstitialAd())
                    {
                        GameManager.Instance.DelayShowRestartGame();
                    }
                    else
                    {
                        gameObject.SetActive(true);
                    }
                }
                else
                {
                    gameObject.SetActive(true);
                }
            }
            AdManager.Instance.HideBannerAd();
        }

        void Update()
        {
            // This runs every frame, so the banner stays hidden while the result dialog exists.
            AdManager.Instance.HideBannerAd();
        }

        public void RestartBtnClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("game.restart", "clicked", "1");
            // Restores the banner that Start and Update hid before leaving for a new game.
            AdManager.Instance.ShowBannerAd();
            DestroyImmediate(gameObject);
            MessageHandler.Instance.notify(Messages.RESTART_GAME);
        }

        public void ShareBtnClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("share_score_clicked", "clicked", "1");
            var uiShare = Instantiate(Resources.Load("prefab/UI/UIShare", typeof(UIShare))) as UIShare;
            uiShare.SetShareType(UIShare.ShareType.Score);
            ScenesManager.Instance.CurrentScene().AddDialog(uiShare.gameObject, "UIShare(Clone)");
        }

        public void HomeBtnClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("game.home", "clicked", "1");
            ScenesManager.Instance.ChangeScene("SceneMain", null);
        }

        /// <summary>
        /// 获取皮肤弹窗
        /// </summary>
        public void BtnGetNewSkinClicked(GameObject obj)
        {
            GameObject go = ResLoad.Get("prefab/UI/UITomas").GetGameObject();
            ScenesManager.Instance.CurrentScene().AddDialog(go, "tomas");
            // The button is removed 0.2 s later rather than at once.
            Destroy(_getNewSkin.gameObject, 0.2f);
        }

        /// <summary>
        /// 领取免费金币
        /// </summary>
        public void BtnGetFreeCoinClicked(GameObject obj)
        {
            // The Result module type set here is reset to None in OnDestroy. Hiding the button
            // lets the ad start only once from this dialog.
            AdManager.Instance.CurrentModuleType = AdManager.ModuleType.Result;
            Network.Instance.ReportRecommendPerform(3, (int)Configs.GameAdPlayState.Play);
            AdManager.Instance.ShowRewardVideoAd("Result");
            _getFreeCoin.gameObject.SetActive(false);
        }

        /// <summary>
        /// 获取成就弹窗
        /// </summary>
        public void BtnGetNewAchivementClicked(GameObject obj)
        {
            var dialogAchive = Instantiate(Resources.Load("prefab/UI/UIAchivement", typeof (UIAchivement))) as UIAchivement;
            // Passing false keeps the prefab's local layout under the same parent as this dialog.
            dialogAchive.transform.SetParent(gameObject.transform.parent, false);
            Destroy(_getNewAchivement.gameObject, 0.2f);
        }

        /// <summary>
        /// 去关卡页面
        /// </summary>
        public void BtnGoToLevelsClicked(GameObject obj)
        {
            // Offline, only a message box appears. Online, the mission flags are cleared, the red
            // point is stored, the game pauses and the mission dialog opens. The button is removed
            // either way.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                WindowManager.Instance.ShowMessageBox("");
            }
            else
            {
                MissionManager.Instance.NeedShowMissionComplete = false;
                MissionManager.Instance.NeedShowMissionReward = false;

                PlayerPrefs.SetInt("MissionRedPoint", 1);
                GameManager.Instance.CurrentState = GameManager.GameState.Pause;
                var uiMission = Instantiate(Resources.Load("prefab/UI/UIMission", typeof (UIMission))) as UIMission;
                ScenesManager.Instance.CurrentScene().AddDialog(uiMission.gameObject, "UIMission");
            }
            Destroy(_goToLevels.gameObject, 0.2f);
        }

        void OnDestroy()
        {
            // Clears state that Start reads, so the next result dialog starts without an old rank
            // text or ad module.
            GameManager.Instance.RankDesc = string.Empty;
            AdManager.Instance.CurrentModuleType = AdManager.ModuleType.None;
            MessageHandler.Instance.removeListener(Messages.DELAY_SHOW_RESTART_GAME, ShowCurrentDialog);
        }

        private void RankDescUpdated(params object[] objs)
        {
            // Expects exactly one argument: null or any other count leaves the text unchanged, and
            // an empty string hides it.
            if (objs == null || objs.Length != 1)
            {
                return;
            }
            var rankDesc = objs[0].ToString();
            _rankTxt.text = rankDesc;
            _rankTxt.gameObject.SetActive(rankDesc != string.Empty);
        }

        private void ShowCurrentDialog(params object[] objs)
        {
            gameObject.SetActive(true);
        }
    }
}
