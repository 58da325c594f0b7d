/*
 * Detail popup for one mission, opened with an id given through SetMissionId. Start reads that
 * mission's config to fill the description, reward and title. The start button stores the id as
 * the current mission and then switches to the mission scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIMissionInfo : MonoBehaviour
    {
        public Text _txtRewardMissionInfo;
        public Text _txtNoRewardMissionInfo;
        public GameObject _rewardNode;
        public GameObject _noRewardNode;
        public Text _txtReward;
        public Button _btnClose;
        public Button _btnStartMission;
        public Text _txtMissionInfoTitle;
        private int _missionId;
        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            EventTriggerListener.Get(_btnStartMission.gameObject).onClick += StartMissionBtnClicked;
            MissionConfig mission = MissionManager.Instance.GetMissionConfigById(_missionId);
            // A mission that has already been completed gets the layout without reward, so the
            // reward layout appears only for missions not yet completed.
            if (MissionManager.Instance.HasCompleteMission(_missionId))
            {
                _rewardNode.SetActive(false);
                _noRewardNode.SetActive(true);
            }else
            {
                _rewardNode.SetActive(true);
                _noRewardNode.SetActive(false);
            }

            _txtRewardMissionInfo.text = mission.missionDesc;
            _txtNoRewardMissionInfo.text = mission.missionDesc;
            _txtReward.text = string.Format("奖励：+{0}", mission.missionReward);
            // The title shows the mission id itself, not a position in the list.
            _txtMissionInfoTitle.text = string.Format("第{0}关", _missionId);
        }

        void Update()
        {

        }

        void OnDestroy()
        {
        }

        public void SetMissionId(int id)
        {
            _missionId = id;
        }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(this.gameObject);
        }

        public void StartMissionBtnClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("play_mission", "clicked", "1");
            // The current mission id must be set before ChangeScene. UIMission.Start resets it to
            // 0 when the list is shown again.
            MissionManager.Instance.CurrentMissionId = _missionId;
            Scripts.Core.Scene.ScenesManager.Instance.ChangeScene(Scripts.Core.Scene.ScenesManager.SceneType.SceneMission.ToString());
        }
    }
}
