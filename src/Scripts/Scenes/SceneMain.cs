using UnityEngine;
using Scripts.Core.Resource;
using Scripts.Core.Scene;

namespace Scripts.Scenes {
    /// <summary>
    /// Main menu scene. Coming back from a mission it opens the mission map again; the map then
    /// shows the completion dialog the mission asked for and slides in by the path
    /// Configs.MissionExit chose.
    /// </summary>
    public class SceneMain : SceneBase {

        public override string Name() {
            return "SceneMain";
        }

        public override void OnEnter() {
            GameManager.Instance.CurrentState = GameManager.GameState.Idle;
            AddDialog(ResLoad.Get("prefab/UI/UIMain").GetGameObject(), "main");

            if (GameManager.Instance.BackFromMission) {
                GameManager.Instance.BackFromMission = false;
                GameManager.Instance.CurrentState = GameManager.GameState.Pause;
                AddDialog(ResLoad.Get("prefab/UI/UIMission").GetGameObject(), "UIMission");
            }
        }
    }
}
