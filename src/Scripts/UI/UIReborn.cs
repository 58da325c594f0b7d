/*
 * Runs the revive dialog that appears when a run ends. Start fills in the score or mission text
 * and picks the buttons from the flag set through SetIsAdAvailable: either the ad and coin pair,
 * or a single coin button. It also starts the five-second CountDown coroutine, while Update fills
 * the circular progress. Every exit destroys the dialog first and then hands off. A coin revive
 * goes to GameManager and the network relive request, an ad revive goes to AdManager's reward
 * video, and close or timeout goes to score upload when CurrentMissionId is 0 or to the
 * mission-fail window otherwise.
 */
using System.Collections;
using Scripts.Core.Message;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIReborn : MonoBehaviour
    {
        public Button _btnAdReborn;
        public Text _score;
        public Button _btnCoinReborn;

        public Button _btnCoinRebornSingle;
        public Button _btnClose;
        public Text _countDown;
        public Text _txtMissionFail;
        /// <summary>
        /// Seconds left on the countdown; it starts at _totalDownTime and drops by one each
        /// CountDown step.
        /// </summary>
        private int _currentCountDownTime;
        private int _totalDownTime = 5;
        /// <summary>
        /// Seconds elapsed since the dialog started, accumulated per frame to drive _progress.
        /// </summary>
        private float _floatTime;
        public CircleProcess _progress;
        public Text _txtReliveCoin1;
        public Text _txtScore;
        public Text _txtReliveCoin2;
        /// <summary>
        /// This flag is read only in Start, so SetIsAdAvailable must run before this component's
        /// first frame for the ad button to appear.
        /// </summary>
        private bool _isAdAvailable;

        void Start()
        {
            EventTriggerListener.Get(_btnAdReborn.gameObject).onClick += AdRebornBtnClicked;
            EventTriggerListener.Get(_btnCoinReborn.gameObject).onClick += CoinRebornBtnClicked;
            EventTriggerListener.Get(_btnCoinRebornSingle.gameObject).onClick += CoinRebornBtnClicked;
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            _score.text = GameManager.Instance.Score().ToString();
            _currentCountDownTime = _totalDownTime;
            StartCoroutine("CountDown");
            // A nonzero mission id replaces the score line with a message built from
            // MissionManager.LeftRing.
            if (MissionManager.Instance.CurrentMissionId != 0)
            {
                _txtMissionFail.gameObject.SetActive(true);
                _score.gameObject.SetActive(false);
                _txtScore.gameObject.SetActive(false);
                _txtMissionFail.text = string.Format("距离终点还有{0}个篮筐", MissionManager.Instance.LeftRing);
            }
            else
            {
                _txtMissionFail.gameObject.SetActive(false);
                _score.gameObject.SetActive(true);
                _txtScore.gameObject.SetActive(true);
            }
            // Without an ad, only the single coin button stays. With one, the ready state is
            // reported before the ad and coin pair is shown.
            if (!_isAdAvailable)
            {
                _btnAdReborn.gameObject.SetActive(false);
                _btnCoinReborn.gameObject.SetActive(false);
                _btnCoinRebornSingle.gameObject.SetActive(true);
                _btnCoinReborn.gameObject.transform.position = new Vector3(0, _btnCoinReborn.gameObject.transform.position.y, _btnCoinReborn.gameObject.transform.position.z);
            }
            else
            {
                Network.Instance.ReportRecommendPerform((int)AdManager.ModuleType.Normal, (int)Configs.GameAdPlayState.Ready);
                _btnAdReborn.gameObject.SetActive(true);
                _btnCoinReborn.gameObject.SetActive(true);
                _btnCoinRebornSingle.gameObject.SetActive(false);
            }

            // The revive price shows the level's own cost in mission mode and Configs.ReliveCoin
            // otherwise; both labels get the same "x"-prefixed value.
            if (MissionManager.Instance.CurrentMissionId != 0)
            {
                _txtReliveCoin1.text = "x" + MissionManager.Instance.LevelRelieveCoin;
                _txtReliveCoin2.text = "x" + MissionManager.Instance.LevelRelieveCoin;
            }
            else
            {
                _txtReliveCoin1.text = "x" + Configs.Instance.ReliveCoin;
                _txtReliveCoin2.text = "x" + Configs.Instance.ReliveCoin;
            }
        }

        void Update()
        {
            _floatTime += Time.deltaTime;
            // This is the percent elapsed, truncated to an int: at 2.5 s of a 5 s countdown it
            // sends 50.
            _progress.SetTargetProcess((int) (_floatTime/_totalDownTime*100));
        }

        public void RestartBtnClicked(GameObject obj)
        {
            DestroyImmediate(gameObject);
            MessageHandler.Instance.notify(Messages.RESTART_GAME);
        }

        public void CoinRebornBtnClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("game.reborn.coin", "clicked", "1");
            DestroyImmediate(gameObject);
            // The reborn flag is cleared before the relive routine starts. The server request then
            // passes 1 when CurrentMissionId is 0 and 2 otherwise, and GameManager.ReliveCallback
            // handles the reply.
            GameManager.HasDealWithReborn = false;
            GameManager.Instance.StartReliveRoutine();
            if (MissionManager.Instance.CurrentMissionId == 0)
            {
                Network.Instance.RequestRelive(1, GameManager.ReliveCallback);
            }
            else
            {
                Network.Instance.RequestRelive(2, GameManager.ReliveCallback);
            }
        }

        public void AdRebornBtnClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("game.reborn.ad", "clicked", "1");
            Network.Instance.ReportRecommendPerform((int)AdManager.ModuleType.Normal, (int)Configs.GameAdPlayState.Play);
            // IsPlayingAd is set before the video starts; UIRestartGame.Start reads it and stays
            // hidden while the ad plays.
            AdManager.Instance.IsPlayingAd = true;
            DestroyImmediate(gameObject);
            AdManager.Instance.ShowRewardVideoAd("Common");
        }

        public void CloseBtnClicked(GameObject obj)
        {
            // The rest of this method still runs after DestroyImmediate and gives the same
            // hand-off as a countdown timeout.
            DestroyImmediate(gameObject);
            if (MissionManager.Instance.CurrentMissionId == 0)
            {
                GameManager.Instance.UploadScore();
            }
            else
            {
                WindowManager.Instance.ShowMissionFail();
            }
        }

        public IEnumerator CountDown()
        {
            // With _totalDownTime at 5, the label shows 4, 3, 2, 1, 0 at one-second steps, and the
            // dialog closes after about five seconds.
            while (_currentCountDownTime > 0)
            {
                yield return new WaitForSeconds(1f);
                _currentCountDownTime--;
                _countDown.text = _currentCountDownTime.ToString();
            }
            // Destroying the object stops later coroutine steps, but this step still finishes, so
            // the hand-off below still happens.
            DestroyImmediate(gameObject);
            if (MissionManager.Instance.CurrentMissionId == 0)
            {
                GameManager.Instance.UploadScore();
            }
            else
            {
                WindowManager.Instance.ShowMissionFail();
            }
        }

        public void SetIsAdAvailable(bool available)
        {
            _isAdAvailable = available;
        }
    }
}
