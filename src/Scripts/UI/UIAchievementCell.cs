/*
 * One row of the achievement list. The list gives it an achievement id and level; pressing the
 * reward button with a network connection stores them on GameManager, requests the reward through
 * Network with GameManager.GetAchievementCallback and shows a loading indicator, and without a
 * connection shows a message box instead. A GET_ACHIEVEMENT_COIN message naming this row's id and
 * level plays the bling animation, the achievement sound and a one-time tracking event.
 */
using UnityEngine;
using Scripts.Core.Message;
using Scripts.Core.Resource;
using UnityEngine.UI;

namespace Scripts.UI {
    public class UIAchievementCell : MonoBehaviour {

        public Text _name;
        public Text _desc;
        public Text _progress;
        public Image _progressBar;
        public Text _coin;
        public Button _getReward;
        public Image _progressBarBg;
        public Image _imgGetReward;
        public Image _checked;
        public Image _cellBg;
        public UIAnimation _bling;


        /// <summary>
        /// -1 marks a cell that has not yet been given an achievement by SetAchievementInfo.
        /// </summary>
        private int _achievementId = -1;
        private int _achievementLevel = -1;

        // Use this for initialization
        void Start() {
            EventTriggerListener.Get(_getReward.gameObject).onClick += GetRewardBtnClicked;
            MessageHandler.Instance.addListener(Messages.GET_ACHIEVEMENT_COIN, GetAchievementCoinSuccess);
            // The bling object stays hidden until a reward for this cell arrives.
            _bling.gameObject.SetActive(false);
        }

        // Update is called once per frame
        void Update() {

        }

        public void GetRewardBtnClicked(GameObject obj) {
            if (Network.Instance.HasNetworkConnected()) {
                GameManager.Instance.CurrentAchievementId = _achievementId;
                GameManager.Instance.CurrentAchievementProgress = _achievementLevel;
                Network.Instance.GetAchieveReward(_achievementId, _achievementLevel, GameManager.GetAchievementCallback);
                WindowManager.Instance.ShowLoadingProgress("网络连接超时，请稍后重试");
            } else {
                WindowManager.Instance.ShowMessageBox("当前没有网络连接，请检查网络后重试");
            }
        }

        public void SetAchievementInfo(int id, int level) {
            _achievementId = id;
            _achievementLevel = level;
        }

        /// <summary>
        /// Removes the listener added in Start so later reward messages don't reach a destroyed
        /// cell.
        /// </summary>
        public void OnDestroy() {
            MessageHandler.Instance.removeListener(Messages.GET_ACHIEVEMENT_COIN, GetAchievementCoinSuccess);
        }

        void GetAchievementCoinSuccess(params object[] objs) {
            // Expects exactly two arguments, id then level; any other count is ignored.
            if (objs == null || objs.Length != 2) {
                return;
            }

            int achievementId = int.Parse(objs[0].ToString());
            int achievementLevel = int.Parse(objs[1].ToString());
            // Every cell hears the message, and only the one whose id and level both match reacts.
            if (achievementId == _achievementId && achievementLevel == _achievementLevel) {
                _bling.gameObject.SetActive(true);
                // The animation object is visible only while it plays and is hidden again in the
                // completion callback.
                _bling.Play(delegate {
                    _bling.gameObject.SetActive(false);
                });
                SoundManager.instance.PlayBGaudio("achievement");
                TrackingManager.Instance.RecordEventOneTime(TrackingManager.AdTrackingType.ACHIEVEMENT);
            }
        }

    }
}
