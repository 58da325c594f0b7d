/*
 * In-game overlay for the score, the pause toggle and the revive offer after a run ends. Start
 * subscribes to game and ad messages and starts looping tween animations. OnDestroy removes the
 * same listeners and hides the banner ad. When GAME_STATE_RESTART arrives, GameStateRestart
 * chooses between three outcomes: upload the score at once, show an ad-revive panel with a
 * draining wave timer, or open the UIReborn popup. The wave timer in Update, the restart button, a
 * failed ad and an unhandled ad callback all end in GameManager.UploadScore.
 */
using Scripts.Core.Message;
using Scripts.Core.Resource;
using Scripts.Core.Scene;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIGameScene : MonoBehaviour
    {
        public Button _btnReborn;
        public Button _pauseBtn;
        public Text _score;
        public Image _cross;
        public Image _mask;
        /// <summary>
        /// Ring images shown and hidden together with the revive panel. The animations use indices
        /// 0 and 1, so at least two are required.
        /// </summary>
        public Image[] _helo;
        /// <summary>
        /// Images whose materials receive the draining _Height value during the revive countdown.
        /// </summary>
        public Image[] _waveMaterials;

        private float _deltaTime;
        /// <summary>
        /// Minimum number of seconds between two wave steps.
        /// </summary>
        private float _timeInterval = 0.05f;
        /// <summary>
        /// Current wave height. It is reset to its full value of 0.25 when the countdown ends or
        /// when either panel button is pressed.
        /// </summary>
        private float _waveHeight = 0.25f;
        /// <summary>
        /// Amount removed per step. From 0.25 it takes 67 steps to drop below zero, since 66 steps
        /// still leave 0.0025. At more than 0.05 s per step, the countdown lasts just over 3.35
        /// seconds at minimum.
        /// </summary>
        private float _fadeRate = 0.00375f;
        /// <summary>
        /// True while the revive countdown runs. ShowAdReborn sets it, and it is cleared by either
        /// button or when the wave empties.
        /// </summary>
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
            MessageHandler.Instance.addListener(Messages.BACK_FROM_VIDEO_AD, BackFromVideoAd);
            MessageHandler.Instance.addListener(Messages.GAME_PAUSE, GamePause);
            MessageHandler.Instance.addListener(Messages.GAME_PLAYING, GameResume);
            RunHeloAnimation();
            // Starting the second ring one second later offsets the two pulses by half of their
            // two-second cycle.
            StartCoroutine("DelayShowHelo");
            RunRestartBtnAnimation();
            _score.text = GameManager.Instance.Score().ToString();
            // Keeps the score's colour but draws it at half opacity.
            _score.color = new Color(_score.color.r, _score.color.g, _score.color.b, 0.5f);
            // The banner stays up for the life of this overlay and is hidden again in OnDestroy.
            AdManager.Instance.ShowBannerAd();
        }
        
        private void RunHeloAnimation()
        {
            var heloSequence = DOTween.Sequence();
            // Each loop scales ring 0 to 1.8 while fading it to transparent over two seconds. The
            // endless loop then restarts from the original scale and alpha.
            heloSequence.Append(_helo[0].transform.DOScale(1.8f, 2));
            heloSequence.Join(_helo[0].DOFade(0, 2));
            heloSequence.SetLoops(-1);
        }

        private void RunRestartBtnAnimation()
        {
            var replaySequence = DOTween.Sequence();
            // Two appended tweens make a 1.2-second cycle: grow to 1.05 in 0.6 s, shrink back in
            // 0.6 s, and repeat forever.
            replaySequence.Append(_btnReborn.transform.DOScale(1.05f, 0.6f));
            replaySequence.Append(_btnReborn.transform.DOScale(1.0f, 0.6f));
            replaySequence.SetLoops(-1);

            var replayTextSequence = DOTween.Sequence();
            // The label pulses on the same 1.2-second rhythm, but scales up further, to 1.1.
            replayTextSequence.Append(_txtRestart.transform.DOScale(1.1f, 0.6f));
            replayTextSequence.Append(_txtRestart.transform.DOScale(1.0f, 0.6f));
            replayTextSequence.SetLoops(-1);
        }

        private IEnumerator DelayShowHelo()
        {
            yield return new WaitForSeconds(1);
            var heloSequence2 = DOTween.Sequence();
            heloSequence2.Append(_helo[1].transform.DOScale(1.8f, 2));
            heloSequence2.Join(_helo[1].DOFade(0, 2));
            heloSequence2.SetLoops(-1);
        }
        private void GamePause(params object[] objs)
        {
            // The icon is swapped in the message handler rather than in the button click, so any
            // sender of GAME_PAUSE or GAME_PLAYING keeps the icon and the timer in step.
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

            // The score is uploaded only if AdManager still reports an unhandled callback, and
            // that callback is marked as dealt with before the upload.
            if (AdManager.Instance.HasUnhandledCallback)
            {
                AdManager.Instance.HasDealedWithCallback = true;
                GameManager.Instance.UploadScore();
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
        }

        public void BtnRebornClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("game.reborn.ad", "clicked", "1");
            // Stopping the countdown and resetting the wave first keeps Update from uploading the
            // score while the video plays.
            _beginCountDown = false;
            _waveHeight = 0.25f;
            _rebornNode.SetActive(false);
            _mask.gameObject.SetActive(false);
            Network.Instance.ReportRecommendPerform((int)AdManager.ModuleType.Normal, (int)(Configs.GameAdPlayState.Play),null);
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
            _beginCountDown = false;
            _rebornNode.SetActive(false);
            _mask.gameObject.SetActive(false);
            // The run ends with the score upload right away instead of waiting for the wave timer.
            TrackingManager.Instance.RecordEvent("ad_play_reward_video", "clicked", "1");
            GameManager.Instance.UploadScore();
        }
        
        public void PauseBtnClicked(GameObject obj)
        {
            // Toggles only between Playing and Pause. In any other state, such as Dead, the click
            // does nothing.
            if (GameManager.Instance.CurrentState == GameManager.GameState.Playing)
            {
                TrackingManager.Instance.RecordEvent("game.pause", "clicked", "1");
                GameManager.Instance.CurrentState = GameManager.GameState.Pause;
                MessageHandler.Instance.notify(Messages.GAME_PAUSE);
            }
            else if (GameManager.Instance.CurrentState == GameManager.GameState.Pause)
            {
                GameManager.Instance.CurrentState = GameManager.GameState.Playing;
                MessageHandler.Instance.notify(Messages.GAME_PLAYING);
            }
        }

        void Update()
        {
            // The cross is shown exactly while the state is Dead, and this is checked again every
            // frame.
            if (GameManager.Instance.CurrentState == GameManager.GameState.Dead)
            {
                _cross.gameObject.SetActive(true);
            }
            else
            {
                _cross.gameObject.SetActive(false);
            }
            if (_beginCountDown)
            {
                _deltaTime += Time.deltaTime;
                // The total is reset to zero after each step, so at most one step happens per
                // frame, however long the frame is.
                if (_deltaTime > _timeInterval)
                {
                    _waveHeight -= _fadeRate;
                    _deltaTime = 0;
                    for (int i = 0; i < _waveMaterials.Length; i++)
                    {
                        // Every wave material gets the same height, so they all drain together.
                        _waveMaterials[i].material.SetFloat("_Height", _waveHeight);
                    }
                    // When the wave empties, the countdown stops, the height is reset for the next
                    // offer, and the run ends with the score upload.
                    if (_waveHeight < 0.0f)
                    {
                        _waveHeight = 0.25f;
                        _beginCountDown = false;
                        GameManager.Instance.UploadScore();
                    }
                }                
            }
        }

        private void FailToCompleteAd(params object[] objs)
        {
            GameManager.Instance.UploadScore();
        }

        private void RestartGame(params object[] objs)
        {
            _score.gameObject.SetActive(true);
            _pauseBtn.gameObject.SetActive(true);
            _mask.gameObject.SetActive(false);
            _rebornNode.SetActive(false);          
        }

        private void ScoreChanged(params object[] objs)
        {
            // Expects exactly one argument; any other argument list is ignored.
            if(objs == null || objs.Length != 1)
            {
                return;
            }
            // Parses the argument's text form, so any value that prints as an integer is accepted.
            int score = int.Parse(objs[0].ToString());
            _score.text = score.ToString();

            // The best score is stored in PlayerPrefs under BestScore. A strictly higher score
            // sets IsNewRecord and updates both GameManager and the saved value; an equal score is
            // not a record.
            int bestScore = PlayerPrefs.GetInt("BestScore", 0);
            if(score > bestScore)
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
            // Runs that score below MinAdScore never get a revive offer.
            if (GameManager.Instance.Score() < GameManager.Instance.MinAdScore)
            {
                GameManager.Instance.UploadScore();
                return;
            }

            // A revive is offered only while RebornTime is below MAX_REBORN_TIME and the network
            // is connected. Each path that offers one increments RebornTime.
            if (GameManager.Instance.RebornTime < Configs.MAX_REBORN_TIME && Network.Instance.HasNetworkConnected())
            {
                bool isAdAvailable = AdManager.Instance.IsRewardVideoAdAvailable(AdManager.ModuleType.Normal);
                // If coin revival is not possible, the ad is the only option: the panel shows when
                // an ad is loaded, and the score is uploaded when none is. If coin revival is
                // possible, UIReborn opens with the ad flag, whether or not an ad is loaded.
                if (isAdAvailable && !Configs.Instance.CanReliveWithCoin())
                {
                    ShowAdReborn();
                    GameManager.Instance.RebornTime += 1;
                }
                else if (!isAdAvailable && !Configs.Instance.CanReliveWithCoin())
                {
                    GameManager.Instance.UploadScore();
                }
                else
                {
                    // Parented under the UI root with worldPositionStays false, so the popup keeps
                    // its local layout values.
                    GameObject go = ResLoad.Get("prefab/UI/UIReborn", ResideType.InGame).GetGameObject();
                    UIReborn uiReborn = go.GetComponent<UIReborn>();
                    uiReborn.SetIsAdAvailable(isAdAvailable);
                    uiReborn.transform.SetParent(GameManager.Instance.UIRoot.transform, false);
                    GameManager.Instance.RebornTime += 1;
                }
            }
            else
            {
                GameManager.Instance.UploadScore();
            }
        }

        private void ShowAdReborn()
        {
            TrackingManager.Instance.RecordEvent("ad_show_reward_video_btn", "clicked", "1");
            Network.Instance.ReportRecommendPerform((int)AdManager.ModuleType.Normal, (int)(Configs.GameAdPlayState.Ready),null);
            // Starts the wave countdown in Update. The player has until the wave empties to press
            // the revive button.
            _beginCountDown = true;
            _rebornNode.SetActive(true);
            _mask.gameObject.SetActive(true);
            for (int i = 0; i < _helo.Length; i++)
            {
                _helo[i].gameObject.SetActive(true);
            }
        }

        public void SetScoreVisible(bool visible)
        {
            _score.gameObject.SetActive(visible);
        }

    }
}
