/*
 * Builds the mission list with one node per mission config and rebuilds it whenever the skin
 * changes. Start also reads MissionManager's pending reward and complete flags to pop a completion
 * window, clears the current mission id, and slides the panel in one of two ways depending on
 * Configs.MissionExit. The back button slides the panel back and destroys it once that tween ends.
 * Both message listeners added in Start are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using Scripts.Core.Message;

namespace Scripts.UI
{
    public class UIMission : MonoBehaviour
    {
        public Button _btnBack;
        public GameObject _content;

        void Start()
        {
            EventTriggerListener.Get(_btnBack.gameObject).onClick += BackBtnClicked;
            Scripts.Core.Message.MessageHandler.Instance.addListener(Scripts.Core.Message.Messages.SKIN_UPDATED, SkinUpdated);
            Scripts.Core.Message.MessageHandler.Instance.addListener(Scripts.Core.Message.Messages.UIMissionSelfExit, MissionSelfExitOut);
            _content.GetComponent<RectTransform>().sizeDelta = new Vector2(750, 2600);
            InitUI();
            // The two checks exclude each other. When only one flag is set, the completion window
            // opens with or without the reward and that flag is cleared. When both are set,
            // neither branch runs and both flags stay set.
            if (MissionManager.Instance.NeedShowMissionReward && !MissionManager.Instance.NeedShowMissionComplete)
            {
                WindowManager.Instance.ShowMissionComplete(MissionManager.Instance.CurrentMissionId, true);
                MissionManager.Instance.NeedShowMissionReward = false;
            }
            if (MissionManager.Instance.NeedShowMissionComplete && !MissionManager.Instance.NeedShowMissionReward)
            {
                WindowManager.Instance.ShowMissionComplete(MissionManager.Instance.CurrentMissionId, false);
                MissionManager.Instance.NeedShowMissionComplete = false;
            }
            // ShowMissionComplete has already received the id as an argument, so resetting it here
            // does not affect that window.
            MissionManager.Instance.CurrentMissionId = 0;
            // Both branches end one screen width left of where the panel spawned. With x = 0 and
            // width 1080, the first branch tweens from 0 to -1080. The second, through the
            // UIMissionSelfExit message this instance listens for, snaps to -2160 and tweens to
            // -1080.
            if (Configs.MissionExit)
            {
                MessageHandler.Instance.notify(Messages.UIMainMove);
                transform.DOMoveX(this.transform.position.x - Screen.width, UIMain.tweenTime);
            }
            else
            {
                MessageHandler.Instance.notify(Messages.UIMissionExitMove);
                MessageHandler.Instance.notify(Messages.UIMissionSelfExit);
            }
        }

        /// <summary>
        /// Rebuilds every node, so each SKIN_UPDATED replaces the set instead of adding another.
        /// </summary>
        private void InitUI()
        {
            UIMissionNode[] nodes = _content.GetComponentsInChildren<UIMissionNode>();
            for (int i = 0; i < nodes.Length; i++)
            {
                DestroyImmediate(nodes[i].gameObject);
            }
            List<MissionConfig> configs = MissionManager.Instance.MissionConfigs;
            for (int i = 0; i < configs.Count; i++)
            {
                // A node's Start runs later, so calling SetMissionId right after Instantiate is
                // enough for it to read the id. SetParent with false keeps the prefab's local
                // layout rather than its world position.
                UIMissionNode node = Instantiate(Resources.Load("prefab/UI/UIMissionNode", typeof(UIMissionNode))) as UIMissionNode;
                node.SetMissionId(configs[i].id);
                node.transform.SetParent(_content.transform, false);
            }
        }

        void Update()
        {
		
        }

        void OnDestroy()
        {
            Scripts.Core.Message.MessageHandler.Instance.removeListener(Scripts.Core.Message.Messages.SKIN_UPDATED, SkinUpdated);
            Scripts.Core.Message.MessageHandler.Instance.removeListener(Scripts.Core.Message.Messages.UIMissionSelfExit, MissionSelfExitOut);
        }

        public void BackBtnClicked(GameObject obj)
        {
            MessageHandler.Instance.notify(Messages.UIMainBack);
            // Moving one screen width right undoes the slide from Start, and the object is
            // destroyed only after that tween completes.
            transform.DOMoveX(this.transform.position.x + Screen.width, UIMain.tweenTime).OnComplete(() =>
            {
                DestroyImmediate(this.gameObject);
            });
        }

        private void SkinUpdated(params object[] objs)
        {
            InitUI();
        }

        private void MissionSelfExitOut(params object[] objs)
        {
            MissionSelfExit();
        }

        public void MissionSelfExit()
        {
            // Snapping two widths left and then tweening one width right makes the panel slide in
            // from the left. Setting MissionExit to true makes the next Start take the other
            // branch.
            this.transform.position = new Vector3(this.transform.position.x - Screen.width * 2, this.transform.position.y, this.transform.position.z);
            transform.DOMoveX(this.transform.position.x + Screen.width, UIMain.tweenTime);
            Configs.MissionExit = true;
        }
    }
}
