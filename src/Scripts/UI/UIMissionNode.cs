/*
 * One button in the mission list. Its id comes from SetMissionId before Start. Start picks a style
 * group from the id, then shows a filled background with a white number for completed missions, or
 * a frame with the number in the group colour otherwise. The new badge shows only for missions
 * never played or completed. A click sets the game state to Pause and opens the mission info
 * window.
 */
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Resource;

namespace Scripts.UI
{
    public class UIMissionNode : MonoBehaviour
    {
        public Button _btnMission;
        public Image _skinBoarder;
        private int _missionId;
        public Text _txtMisionId;
        public Image _imgNew;

        void Start()
        {
            Button btn = _btnMission.GetComponent<Button>();
            // Clearing earlier handlers means one click calls MissionBtnClicked exactly once.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => {
                MissionBtnClicked();
            });
            _txtMisionId.text = _missionId.ToString();
            // Each group of nine ids shares a style: ids 1–9 give index 1, ids 10–18 give 2, and
            // id 19 gives 3. GetMissionColor takes the zero-based index.
            int index = (_missionId - 1) / 9 + 1;
            Color color = MissionManager.Instance.GetMissionColor(index - 1);
            _txtMisionId.color = color;
            if (MissionManager.Instance.HasCompleteMission(_missionId))
            {
                AssetRef.SetImage(_skinBoarder, string.Format("Prefab/Mission/mission_bg_{0}", index));
                _txtMisionId.color = new Color(1f, 1f, 1f);
            }else
            {
                AssetRef.SetImage(_skinBoarder, string.Format("Prefab/Mission/mission_frame_{0}", index));
            }
            if (MissionManager.Instance.HasPlayedMission(_missionId) || MissionManager.Instance.HasCompleteMission(_missionId))
            {
                _imgNew.gameObject.SetActive(false);
            }else
            {
                _imgNew.gameObject.SetActive(true);
            }
            InitUI();
        }

        public void SetMissionId(int id)
        {
            _missionId = id;
        }

        void Update()
        {

        }

        private void InitUI()
        {
        }

        public void MissionBtnClicked()
        {
            GameManager.Instance.CurrentState = GameManager.GameState.Pause;
            WindowManager.Instance.ShowMissionInfo(_missionId);
        }

        void OnDestroy()
        {
        }
    }
}
