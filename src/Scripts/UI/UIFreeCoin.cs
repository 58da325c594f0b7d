/*
 * Popup that offers a reward video for free coins, limited by a daily count kept in AdManager.
 * Start wires the buttons, subscribes to ad state changes and picks which of three buttons is
 * visible. RefreshAdState repeats that choice whenever AD_STATE_CHANGED arrives, until OnDestroy
 * unsubscribes. Update counts down on screen the seconds left in the day. The button handlers
 * either close the popup, request a video for the current module and then close, or show a message
 * box.
 */
using Scripts.Core.Message;
using Scripts.Core.Resource;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIFreeCoin : MonoBehaviour
    {
        public Button _btnClose;
        public Text _coin;
        public Text _leftTime;
        public Button _btnfreeAd;
        public Button _btnFreeAdDisable;
        public Text _txtRemainTime;
        /// <summary>
        /// Seconds left until the day ends. It is set once in Start and lowered by Update, and the
        /// display stops changing once it reaches zero.
        /// </summary>
        public int _leftSeconds;
        /// <summary>
        /// Collects frame time so that Update can remove one second once more than a second has
        /// built up.
        /// </summary>
        public float _timeDelta;
        public Button _btnNotReady;
        public UIAnimation _animation;
        // Use this for initialization
        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            EventTriggerListener.Get(_btnfreeAd.gameObject).onClick += FreeAdBtnClicked;
            EventTriggerListener.Get(_btnFreeAdDisable.gameObject).onClick += FreeAdDisableBtnClicked;
            EventTriggerListener.Get(_btnNotReady.gameObject).onClick += NotReadyBtnClicked;

            // Paired with removeListener in OnDestroy, so ad state changes stop reaching this
            // popup once it is closed.
            MessageHandler.Instance.addListener(Messages.AD_STATE_CHANGED, AdStateChange);

            // A negative RemainCount is shown as 0.
            _leftTime.text = string.Format("今日剩余次数：{0}次", AdManager.Instance.RemainCount > 0 ? AdManager.Instance.RemainCount : 0);
            // Exactly one of the three buttons ends up active. The ad button shows when a count
            // remains and a video is loaded for the current module. The not-ready button shows
            // when a count remains but nothing is loaded. The disabled button shows when the count
            // is used up.
            if (AdManager.Instance.RemainCount > 0)
            {
                if (AdManager.Instance.IsRewardVideoAdAvailable(AdManager.Instance.CurrentModuleType))
                {
                    // The Ready state is reported only on the branch that shows the playable
                    // button.
                    Network.Instance.ReportRecommendPerform((int)AdManager.Instance.CurrentModuleType, (int)(Configs.GameAdPlayState.Ready),null);
                    _btnfreeAd.gameObject.SetActive(true);
                    _btnFreeAdDisable.gameObject.SetActive(false);
                    _btnNotReady.gameObject.SetActive(false);
                }
                else
                {
                    _btnfreeAd.gameObject.SetActive(false);
                    _btnFreeAdDisable.gameObject.SetActive(false);
                    _btnNotReady.gameObject.SetActive(true);
                }
            }
            else
            {
                _btnfreeAd.gameObject.SetActive(false);
                _btnFreeAdDisable.gameObject.SetActive(true);
                _btnNotReady.gameObject.SetActive(false);
            }

            _leftSeconds = TimeUtil.GetTodayLeftSeconds();
            _txtRemainTime.text = TimeUtil.GetLeftSecondsFormat(_leftSeconds);
            // When the intro animation finishes, the callback deactivates the animation's own
            // object.
            _animation.Play(delegate
            {
                _animation.gameObject.SetActive(false);
            });
            SoundManager.instance.PlayBGaudio("achievement");
        }

        void Update()
        {
            // At zero the label is fixed at 00:00:00 and counting stops; nothing restarts the
            // countdown inside this popup.
            if (_leftSeconds <= 0)
            {
                _txtRemainTime.text = "00:00:00";
                return;
            }

            _timeDelta += Time.deltaTime;
            // Example: at 60 frames per second the total passes 1 after about 61 frames. One
            // second is then removed and the total restarts from zero, dropping the excess.
            if (_timeDelta > 1)
            {
                _leftSeconds--;
                _timeDelta = 0;
                _txtRemainTime.text = TimeUtil.GetLeftSecondsFormat(_leftSeconds);
            }

        }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(this.gameObject);
        }

        public void FreeAdBtnClicked(GameObject obj)
        {
            // Only the Result and Charge modules report a Play state and show a video, each under
            // its own placement name. For any other module the popup just closes.
            if (AdManager.Instance.CurrentModuleType == AdManager.ModuleType.Result)
            {
                Network.Instance.ReportRecommendPerform((int)(AdManager.ModuleType.Result), (int)(Configs.GameAdPlayState.Play),null);
                AdManager.Instance.ShowRewardVideoAd("Result");
            }
            else if (AdManager.Instance.CurrentModuleType == AdManager.ModuleType.Charge)
            {
                Network.Instance.ReportRecommendPerform((int)(AdManager.ModuleType.Charge), (int)(Configs.GameAdPlayState.Play), null);
                AdManager.Instance.ShowRewardVideoAd("Charge");
            }
            // Destroying here runs OnDestroy, which removes the ad state listener right after the
            // video is requested.
            DestroyImmediate(this.gameObject);
        }

        public void FreeAdDisableBtnClicked(GameObject obj)
        {
            WindowManager.Instance.ShowMessageBox("今日次数已用完！");
        }

        public void NotReadyBtnClicked(GameObject obj)
        {
            WindowManager.Instance.ShowMessageBox("广告未准备好！");
        }

        public void OnDestroy()
        {
            MessageHandler.Instance.removeListener(Messages.AD_STATE_CHANGED, AdStateChange);
        }

        private void AdStateChange(params object[] objs)
        {
            RefreshAdState();
        }

        /// <summary>
        /// Unlike Start, this does not check ad availability, so a loaded ad is assumed once the
        /// state changes and the not-ready button is hidden.
        /// </summary>
        public void RefreshAdState()
        {
            if (AdManager.Instance.RemainCount > 0)
            {
                _btnfreeAd.gameObject.SetActive(true);
                _btnFreeAdDisable.gameObject.SetActive(false);
            }
            else
            {
                _btnfreeAd.gameObject.SetActive(false);
                _btnFreeAdDisable.gameObject.SetActive(true);
            }
            _btnNotReady.gameObject.SetActive(false);
            _leftTime.text = string.Format("今日剩余次数：{0}次", AdManager.Instance.RemainCount > 0 ? AdManager.Instance.RemainCount : 0);
        }
    }
}
