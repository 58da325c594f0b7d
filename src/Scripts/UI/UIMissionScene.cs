/*
 * In-mission HUD showing the score, a pause/resume toggle, a cross while the game is dead, and a
 * reborn panel with a draining wave countdown and pulsing rings. It reacts to game messages
 * registered in Start, and each of them is removed in OnDestroy. GAME_STATE_RESTART chooses
 * between an ad reborn, a UIReborn window or the fail window. Update's countdown opens the fail
 * window if it runs out before a button is pressed. The banner ad is shown in Start and hidden in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using Scripts.Core.Message;
using DG.Tweening;
using Scripts.Core.Audio;
using Scripts.Core.Resource;
using Scripts.Core.Scene;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIMissionScene : MonoBehaviour
    {
        public Button _btnReborn;
        public Button _pauseBtn;
        public Text _score;
        public Image _cross;
        public Image _mask;
        /// <summary>
        /// Countdown tuning: every _timeInterval seconds, _waveHeight falls by _fadeRate starting
        /// from 0.25. Since 0.25 / 0.00375 ≈ 66.7, the 67th step goes below zero and ends the
        /// countdown.
        /// </summary>
        private float _timeInterval = 0.05f;
        private float _waveHeight = 0.25f;
        private float _fadeRate = 0.00375f;
        public Image[] _helo;
        public Image[] _waveMaterials;
        /// <summary>
        /// _deltaTime collects frame time between steps, and _beginCountDown switches the whole
        /// countdown in Update on or off.
        /// </summary>
        private float _deltaTime;
        private bool _beginCountDown;
        public Text _txtRestart;
        public Button _btnRestart;
        public GameObject _rebornNode;

        void Start()
        {
            EventTriggerListener.Get(_btnReborn.gameObject).onClick += BtnRebornClicked;
            EventTriggerListener.Get(_pauseBtn.gameObject).onClick += PauseBtnClicked;
            EventTriggerListener.Get(_btnRestart.gameObject).onClick += BtnRestartClicked;
            MessageHandler.Instance.addListener<int>(Messages.SCORE_CHANGED, ScoreChanged);
            MessageHandler.Instance.addListener<GameManager.DeadMethod>(Messages.GAME_BALL_DEAD, BallDead);
            MessageHandler.Instance.addListener(Messages.GAME_STATE_RESTART, GameStateRestart);
            MessageHandler.Instance.addListener(Messages.FAIL_TO_FINISH_AD, FailToCompleteAd);
            MessageHandler.Instance.addListener(Messages.RESTART_GAME, RestartGame);
            MessageHandler.Instance.addListener(Messages.RESTART_MISSION, RestartGame);
            MessageHandler.Instance.addListener(Messages.BACK_FROM_VIDEO_AD, BackFromVideoAd);
            MessageHandler.Instance.addListener(Messages.GAME_PAUSE, GamePause);
            MessageHandler.Instance.addListener(Messages.GAME_PLAYING, GameResume);
            RunHeloAnimation();
            // The second ring starts one second into the first ring's 2 s cycle, so the two pulses
            // stay half a cycle apart.
            StartCoroutine("DelayShowHelo");
            RunRestartBtnAnimation();
            _score.text = GameManager.Instance.Score().ToString();
            // The score keeps its colour but is drawn at half opacity.
            _score.color = new Color(_score.color.r, _score.color.g, _score.color.b, 0.5f);
            AdManager.Instance.ShowBannerAd();
        }

        private void RunHeloAnimation()
        {
            Sequence heloSequence = DOTween.Sequence();
            // The ring grows to 1.8 times its size while fading out over the same 2 s (Join). With
            // loops set to -1, it restarts from its starting scale and alpha forever.
            heloSequence.Append(_helo[0].transform.DOScale(1.8f, 2f));
            heloSequence.Join(_helo[0].DOFade(0, 2f));
            heloSequence.SetLoops(-1);
        }

        private void RunRestartBtnAnimation()
        {
            // The reborn button pulses to 1.05 times its size and the restart text to 1.1 times,
            // each returning to 1 in a 1.2 s loop that repeats forever.
            Sequence scaleFirstSequence = DOTween.Sequence();
            scaleFirstSequence.Append(_btnReborn.transform.DOScale(1.05f, 0.6f));
            scaleFirstSequence.Append(_btnReborn.transform.DOScale(1f, 0.6f));
            scaleFirstSequence.SetLoops(-1);
            Sequence textFirstSequence = DOTween.Sequence();
            textFirstSequence.Append(_txtRestart.transform.DOScale(1.1f, 0.6f));
            textFirstSequence.Append(_txtRestart.transform.DOScale(1f, 0.6f));
            textFirstSequence.SetLoops(-1);
        }

        private IEnumerator DelayShowHelo()
        {
            yield return new WaitForSeconds(1f);
            Sequence heloSequence1 = DOTween.Sequence();
            heloSequence1.Append(_helo[1].transform.DOScale(1.8f, 2f));
            heloSequence1.Join(_helo[1].DOFade(0, 2f));
            heloSequence1.SetLoops(-1);

        }

        /// <summary>
        /// Runs for every GAME_PAUSE message from any sender, including PauseBtnClicked, so the
        /// icon and timer follow the state change.
        /// </summary>
        private void GamePause(params object[] objs)
        {
            _pauseBtn.GetComponent<Image>().SetImage("Prefab/Items/icon_resume");
            GameManager.Instance.PauseTimer();
        }

        private void GameResume(params object[] objs)
        {
            _pauseBtn.GetComponent<Image>().SetImage("Prefab/Items/icon_stop");
            GameManager.Instance.ResumeTimer();
        }

        private void BackFromVideoAd(params object[] objs)
        {
            Debug.LogWarning("unity_view_BackFromVideoAd");
            // Acts only when the ad manager reports an unhandled callback. It marks the callback
            // as handled and then opens the fail window; otherwise returning from the ad does
            // nothing here.
            if (AdManager.Instance.HasUnhandledCallback)
            {
                AdManager.Instance.HasDealedWithCallback = true;
                WindowManager.Instance.ShowMissionFail();
            }
        }

        void OnDestroy()
        {
            AdManager.Instance.HideBannerAd();
            MessageHandler.Instance.removeListener<int>(Messages.SCORE_CHANGED, ScoreChanged);
            MessageHandler.Instance.removeListener<GameManager.DeadMethod>(Messages.GAME_BALL_DEAD, BallDead);
            MessageHandler.Instance.removeListener(Messages.GAME_STATE_RESTART, GameStateRestart);
            MessageHandler.Instance.removeListener(Messages.FAIL_TO_FINISH_AD, FailToCompleteAd);
            MessageHandler.Instance.removeListener(Messages.RESTART_GAME, RestartGame);
            MessageHandler.Instance.removeListener(Messages.GAME_PAUSE, GamePause);
            MessageHandler.Instance.removeListener(Messages.GAME_PLAYING, GameResume);
            MessageHandler.Instance.removeListener(Messages.BACK_FROM_VIDEO_AD, BackFromVideoAd);
            MessageHandler.Instance.removeListener(Messages.RESTART_MISSION, RestartGame);
        }

        public void BtnRebornClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("game.reborn.ad", "clicked", "1");
            // The countdown is stopped first so Update does not also open the fail window while
            // the ad plays. The wave height is reset for any later countdown.
            _beginCountDown = false;
            _waveHeight = 0.25f;
            _rebornNode.SetActive(false);
            _mask.gameObject.SetActive(false);
            // Reports the Play state for the Normal module; ShowAdReborn reported Ready earlier.
            Network.Instance.ReportRecommendPerform((int)AdManager.ModuleType.Normal, (int)Configs.GameAdPlayState.Play, null);
            for (int i = 0; i < _helo.Length; i++)
            {
                _helo[i].gameObject.SetActive(false);
            }
            AdManager.Instance.IsPlayingAd = true;
            AdManager.Instance.ShowRewardVideoAd("Common");
        }

        private void BtnRestartClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("game.restart", "clicked", "1");
            _waveHeight = 0.25f;
            // Ends the countdown and hides the panel the same way running out does, then opens the
            // fail window directly.
            _beginCountDown = false;
            _rebornNode.SetActive(false);
            _mask.gameObject.SetActive(false);
            TrackingManager.Instance.RecordEvent("ad_play_reward_video", "clicked", "1");
            WindowManager.Instance.ShowMissionFail();
        }


        public void PauseBtnClicked(GameObject obj)
        {
            // Toggles only between Playing and Pause; in any other state, such as Dead, the button
            // does nothing. The icon and timer change later in GamePause or GameResume.
            if (GameManager.Instance.CurrentState == GameManager.GameState.Playing)
            {
                TrackingManager.Instance.RecordEvent("game.pause", "clicked", "1");
                GameManager.Instance.CurrentState = GameManager.GameState.Pause;
                MessageHandler.Instance.notify(Messages.GAME_PAUSE);
            }else if (GameManager.Instance.CurrentState == GameManager.GameState.Pause)
            {
                GameManager.Instance.CurrentState = GameManager.GameState.Playing;
                MessageHandler.Instance.notify(Messages.GAME_PLAYING);
            }
        }

        void Update()
        {
            if (GameManager.Instance.CurrentState == GameManager.GameState.Dead)
            {
                _cross.gameObject.SetActive(true);
            }else
            {
                _cross.gameObject.SetActive(false);
            }
            if (_beginCountDown)
            {
                _deltaTime += Time.deltaTime;
                // _deltaTime is reset to 0 rather than reduced by the interval, so each step takes
                // at least 0.05 s plus the overshoot of the frame that crossed it. The 67 steps
                // therefore last at least about 3.35 s.
                if (_deltaTime > _timeInterval)
                {
                    _waveHeight -= _fadeRate;
                    _deltaTime = 0;
                    for (int i = 0; i < _waveMaterials.Length; i++)
                    {
                        _waveMaterials[i].material.SetFloat("_Height", _waveHeight);
                    }
                    // The materials receive the last, negative height before the reset. Running
                    // out hides the reborn panel, mask and rings, then opens the fail window.
                    if (_waveHeight < 0f)
                    {
                        _waveHeight = 0.25f;
                        _beginCountDown = false;
                        _rebornNode.SetActive(false);
                        _mask.gameObject.SetActive(false);
                        for (int i = 0; i < _helo.Length; i++)
                        {
                            _helo[i].gameObject.SetActive(false);
                        }
                        WindowManager.Instance.ShowMissionFail();
                    }
                }
            }
        }

        private void FailToCompleteAd(params object[] objs)
        {
            WindowManager.Instance.ShowMissionFail();
        }

        /// <summary>
        /// Handles both RESTART_GAME and RESTART_MISSION. It brings back the pause button hidden by
        /// BallDead or GameStateRestart and closes the reborn panel.
        /// </summary>
        private void RestartGame(params object[] objs)
        {
            _pauseBtn.gameObject.SetActive(true);
            _mask.gameObject.SetActive(false);
            _rebornNode.SetActive(false);
        }

        private void ScoreChanged(params object[] objs)
        {
            // Expects exactly one argument, parsed from its string form. A value whose ToString is
            // not an integer makes int.Parse throw.
            if (objs == null || objs.Length != 1)
                return;
            int score = int.Parse(objs[0].ToString());
            _score.text = score.ToString();
            // The best score is kept in PlayerPrefs under BestScore with a default of 0. Only a
            // strictly higher score marks a new record and overwrites it; equalling it changes
            // nothing.
            int bestScore = PlayerPrefs.GetInt("BestScore", 0);
            if (score > bestScore)
            {
                GameManager.Instance.IsNewRecord = true;
                GameManager.Instance.BestScore = score;
                PlayerPrefs.SetInt("BestScore", score);
            }
        }

        private void BallDead(params object[] objs)
        {
            _score.gameObject.SetActive(false);
            _pauseBtn.gameObject.SetActive(false);
        }

        private void GameStateRestart(params object[] objs)
        {
            _score.gameObject.SetActive(false);
            _pauseBtn.gameObject.SetActive(false);
            // A reborn is offered only while RebornTime is below the mission's CanRebornTime,
            // CurrentRingId is above 1, and the network is connected; otherwise the fail window
            // opens at once.
            if (GameManager.Instance.RebornTime < MissionManager.Instance.CanRebornTime && MissionManager.Instance.CurrentRingId > 1 && Network.Instance.HasNetworkConnected())
            {
                bool isAdAvailable = AdManager.Instance.IsRewardVideoAdAvailable(AdManager.ModuleType.Normal);
                // If coin relive is not possible, an available ad starts the in-HUD ad countdown
                // and an unavailable one goes to the fail window. If coin relive is possible,
                // UIReborn opens either way and is told whether the ad is available. Both reborn
                // paths count one use in RebornTime; the fail path does not.
                if (isAdAvailable && !Configs.Instance.CanLevelReliveWithCoin())
                {
                    ShowAdReborn();
                    GameManager.Instance.RebornTime += 1;
                }else if (!isAdAvailable && !Configs.Instance.CanLevelReliveWithCoin())
                {
                    WindowManager.Instance.ShowMissionFail();
                }else
                {
                    // Loaded through ResLoad with InGame residence and placed under the game's
                    // UIRoot, keeping its local layout.
                    UIReborn reBorn = Scripts.Core.Resource.ResLoad.Get("prefab/UI/UIReborn", Scripts.Core.Resource.ResideType.InGame).GetGameObject().GetComponent<UIReborn>();
                    reBorn.SetIsAdAvailable(isAdAvailable);
                    reBorn.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
                    GameManager.Instance.RebornTime += 1;
                }
            }else
            {
                WindowManager.Instance.ShowMissionFail();
            }
        }

        private void ShowAdReborn()
        {
            TrackingManager.Instance.RecordEvent("ad_show_reward_video_btn", "clicked", "1");
            Network.Instance.ReportRecommendPerform((int)AdManager.ModuleType.Normal, (int)Configs.GameAdPlayState.Ready, null);
            // Setting this flag arms Update. The panel then waits for the reborn or restart
            // button, or for the wave to run out.
            _beginCountDown = true;
            _rebornNode.SetActive(true);
            _mask.gameObject.SetActive(true);

            for (int i = 0; i < _helo.Length; i++)
            {
                _helo[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Lets other code show or hide the score, which BallDead and GameStateRestart both hide.
        /// </summary>
        public void SetScoreVisible(bool visible)
        {
            _score.gameObject.SetActive(visible);
        }
    }
}
