/*
 * A tuning panel that shows physics and scrolling values from Configs in input fields and writes
 * them back on confirm. It also has toggles for the ad switch and for the development server.
 * ScrollSpeed and RestoreSpeed are shown multiplied by 100 and divided by 100 on save. However the
 * panel closes, OnDestroy applies the current server choice to GameManager and sends the visitor
 * login and user info requests again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIConfig : MonoBehaviour
    {

        public Button _btnConfirm;
        public Button _btnQuit;
        public Button _btnReset;

        public InputField _gravity;
        public InputField _upForce;
        public InputField _scrollSpeed;

        public InputField _linearDrag;
        public InputField _angularDrag;
        public InputField _fraction;
        public InputField _reboundness;
        public InputField _restoreSpeed;
        public InputField _delayFadeOutTime;
        public Button _adState;
        public Text _adStateStr;

        public Button _btnServerState;
        public Text _txtServerState;
        void Start()
        {
            EventTriggerListener.Get(_btnQuit.gameObject).onClick += Quit;
            EventTriggerListener.Get(_btnConfirm.gameObject).onClick += Confirm;
            EventTriggerListener.Get(_btnReset.gameObject).onClick += Reset;
            EventTriggerListener.Get(_adState.gameObject).onClick += ChangeAdState;
            EventTriggerListener.Get(_btnServerState.gameObject).onClick += ChangeServerState;

            RefreshConfigs();
            RefreshAdState();
            RefreshServerState();
        }

        private void RefreshServerState()
        {
            if(Configs.Instance.IsDevServer)
            {
                _txtServerState.text = "测试服";
            }
            else
            {
                _txtServerState.text = "正式服";
            }
        }

        private void RefreshAdState()
        {
            if (AdManager.Instance.IsAdOpen )
            {
                _adStateStr.text = "开启";
            }
            else
            {
                _adStateStr.text = "关闭";
            }
        }

        private void ChangeAdState(GameObject obj)
        {
            // Toggles through AdManager, then redraws the label from AdManager's new state.
            AdManager.Instance.SetAdState(!AdManager.Instance.IsAdOpen);
            RefreshAdState();
        }

        private void ChangeServerState(GameObject obj)
        {
            // Flipped in Configs only; it takes effect through OnDestroy, which hands the value to
            // GameManager and logs in again.
            Configs.Instance.IsDevServer = !Configs.Instance.IsDevServer;
            RefreshServerState();
        }

        /// <summary>
        /// 刷新配置
        /// </summary>
        private void RefreshConfigs()
        {
            _gravity.text = Configs.Instance.GravityScale.ToString();
            _upForce.text = Configs.Instance.UpSpeed.ToString();
            // Shown scaled by 100, so a ScrollSpeed of 0.05 displays as 5; Confirm divides by 100
            // to undo this, and RestoreSpeed below works the same way.
            _scrollSpeed.text = (Configs.Instance.ScrollSpeed * 100).ToString();
            _linearDrag.text = Configs.Instance.LinearDrag.ToString();
            _angularDrag.text = Configs.Instance.AngularDrag.ToString();
            _fraction.text = Configs.Instance.Fraction.ToString();
            _reboundness.text = Configs.Instance.Reboundness.ToString();
            _restoreSpeed.text = (Configs.Instance.RestoreSpeed * 100).ToString();
            _delayFadeOutTime.text = Configs.Instance.DelayFadeOut.ToString();
        }
        void Update()
        {

        }
        /// <summary>
        /// 退出
        /// </summary>
        public void Quit(GameObject obj)
        {
            DestroyImmediate(gameObject);
        }

        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="obj"></param>
        public void Reset(GameObject obj)
        {
            // Resets Configs to defaults and redraws the fields; unlike Confirm, the panel stays
            // open.
            Configs.Instance.SetDefaultConfig();
            RefreshConfigs();
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="obj"></param>
        public void Confirm(GameObject obj)
        {
            //测试代码区域开始

            Configs.Instance.GravityScale = float.Parse(_gravity.text);
            // float.Parse throws on empty or non-numeric text, so fields are assigned one by one
            // up to the first bad field; the rest, SaveConfig and the close are then skipped.
            Configs.Instance.UpSpeed = float.Parse(_upForce.text);
            Configs.Instance.LinearDrag = float.Parse(_linearDrag.text);
            Configs.Instance.AngularDrag = float.Parse(_angularDrag.text);
            Configs.Instance.Fraction = float.Parse(_fraction.text);
            Configs.Instance.Reboundness = float.Parse(_reboundness.text);
            // Divided by 100 to reverse the display scaling from RefreshConfigs: an entry of 5
            // saves 0.05.
            Configs.Instance.ScrollSpeed = float.Parse(_scrollSpeed.text) / 100;
            Configs.Instance.RestoreSpeed = float.Parse(_restoreSpeed.text) / 100;
            Configs.Instance.DelayFadeOut = float.Parse(_delayFadeOutTime.text);
            // Reached only after every field has parsed; the panel closes right after saving.
            Configs.Instance.SaveConfig();
            //测试代码区域结束
            DestroyImmediate(gameObject);

        }
        /// <summary>
        /// 将默认配置赋值给玩家，
        /// 并且将参数置回默认状态并保存
        /// </summary>
        public void RestoreDefault()
        {
            Configs.Instance.SetDefaultConfig();
            RefreshConfigs();
        }

        private void OnDestroy()
        {
            // Runs on every close, including Quit, so the server choice is applied and both
            // requests go out again even when nothing changed.
            GameManager.Instance.SetDevServer(Configs.Instance.IsDevServer);
            Network.Instance.SendVisitorLogin(GameManager.LoginCallback);
            Network.Instance.GetUserInfo(GameManager.LoginCallback);
        }
    }
}
