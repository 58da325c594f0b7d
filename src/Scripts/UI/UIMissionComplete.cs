/*
 * Shows the result of a finished mission. SetMissionId must supply the id and the reward flag
 * before Start, which then picks the reward or no-reward layout, fills both info texts with the
 * mission id and the reward text with the config's reward, and clears MissionManager's
 * pending-display flags. The confirm button destroys the window.
 */
using UnityEngine;
using Scripts.Core.Resource;
using Scripts.Core.Message;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIMissionComplete : MonoBehaviour
    {
        public Text _txtRewardMissionInfo;
        public Text _txtNoRewardMissionInfo;
        public GameObject _rewardNode;
        public GameObject _noRewardNode;
        public Text _txtReward;
        public Button _btnComfirm;
        private int _missionId;
        private bool _hasReward;


        void Start()
        {
            EventTriggerListener.Get(_btnComfirm.gameObject).onClick += ConfirmBtnClicked;
            MissionConfig mission = MissionManager.Instance.GetMissionConfigById(_missionId);
            if (!_hasReward)
            {
                _rewardNode.SetActive(false);
                _noRewardNode.SetActive(true);
            }else
            {
                _rewardNode.SetActive(true);
                _noRewardNode.SetActive(false);
            }
            // Clearing both flags here means the mission list will not open this window again on
            // its next Start.
            MissionManager.Instance.NeedShowMissionReward = false;
            MissionManager.Instance.NeedShowMissionComplete = false;
            _txtRewardMissionInfo.text = string.Format("顺利通过第{0}关", _missionId);
            _txtNoRewardMissionInfo.text = string.Format("顺利通过第{0}关", _missionId);
            _txtReward.text = string.Format("奖励：+{0}", mission.missionReward);
        }

        void Update()
        {
		
        }

        public void SetMissionId(int id, bool hasReward)
        {
            _missionId = id;
            _hasReward = hasReward;
        }

        public void ConfirmBtnClicked(GameObject obj)
        {
            DestroyImmediate(this.gameObject);
        }
    }
}
