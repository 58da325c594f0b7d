using Scripts.Core.Resource;
using Scripts.Core.Scene;

namespace Scripts.Scenes {
    /// <summary>
    /// Start scene. It only shows the loading view, which moves on to SceneMain by itself.
    /// </summary>
    public class SceneLoading : SceneBase {

        public override string Name() {
            return "SceneLoading";
        }

        public override void OnEnter() {
            AddDialog(ResLoad.Get("prefab/UI/UILoading").GetGameObject(), "loading");
        }
    }
}
