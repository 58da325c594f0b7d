/*
 * Failure dialog for a mission, showing how many rings remain and offering to leave or retry. If
 * ShowInterstitialAd returns true, the dialog hides itself and reappears only when
 * DELAY_MISSION_RESTART_GAME arrives. Close goes back to the main scene, and restart asks the
 * mission scene to reset through RESTART_MISSION.
 */
using UnityEngine;
using Scripts.Core.Message;
using Scripts.Core.Scene;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIMissionFail : MonoBehaviour
    {
        public Text _txtFail;
        public Button _btnClose;
        public Button _btnReStart;
        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            EventTriggerListener.Get(_btnReStart.gameObject).onClick += RestartBtnClicked;
            Scripts.Core.Message.MessageHandler.Instance.addListener(Messages.DELAY_MISSION_RESTART_GAME, ShowCurrentDialog);

            _txtFail.text = string.Format("距离终点还有{0}个篮筐", MissionManager.Instance.LeftRing);
            bool hasVideo = AdManager.Instance.ShowInterstitialAd();
            // While hidden, the dialog still keeps its listener, which is removed only in
            // OnDestroy, so ShowCurrentDialog can reactivate it.
            if (hasVideo)
            {
                this.gameObject.SetActive(false);
                GameManager.Instance.DelayShowMissionRestartGame();
            }else
            {
                this.gameObject.SetActive(true);
            }

        }
		
        void Update()
        {
		
        }

        public void CloseBtnClicked(GameObject obj)
        {
            GameManager.Instance.BackFromMission = true;
            DestroyImmediate(this.gameObject);
            // With MissionExit false, the next UIMission Start takes its self-exit slide branch.
            Configs.MissionExit = false;
            ScenesManager.Instance.ChangeScene(ScenesManager.SceneType.SceneMain.ToString());
        }

        public void RestartBtnClicked(GameObject obj)
        {
            DestroyImmediate(this.gameObject);
            MessageHandler.Instance.notify(Messages.RESTART_MISSION);
        }

        private void ShowCurrentDialog(params object[] objs)
        {
            this.gameObject.SetActive(true);
        }

        void OnDestroy()
        {
            Scripts.Core.Message.MessageHandler.Instance.removeListener(Messages.DELAY_MISSION_RESTART_GAME, ShowCurrentDialog);
        }
    }
}
