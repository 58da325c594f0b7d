/*
 * A dialog for editing the player's nickname. It starts from GameManager's current name, checks
 * the input on confirm, and sends a change through Network only when the name differs. It listens
 * for DISAGREE_RULE from Start until OnDestroy and closes itself if that message arrives. While
 * the on-screen keyboard is open it lifts itself by 200 units and drops back when the keyboard
 * closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Message;

namespace Scripts.UI
{
    public class UIChangeName : MonoBehaviour
    {
        public InputField _nameInput;
        public Button _btnBack;
        public Button _btnConfirm;

        /// <summary>
        /// Position captured in Start and used as the base for the keyboard offset, so the lift is
        /// not added again on every frame.
        /// </summary>
        Vector3 _position = Vector3.zero;
        void Start()
        {
            EventTriggerListener.Get(_btnBack.gameObject).onClick += BackBtnClicked;
            EventTriggerListener.Get(_btnConfirm.gameObject).onClick += ConfirmBtnClicked;
            MessageHandler.Instance.addListener(Scripts.Core.Message.Messages.DISAGREE_RULE, DisagreeUserRule);

            _position = gameObject.transform.position;
            _nameInput.text = GameManager.Instance.NickName;
        }

        void Update()
        {
            //开键盘执行
            if (TouchScreenKeyboard.area.height > 0)
            {
                // Set from the saved base rather than added, so the dialog sits exactly 200 units
                // higher however many frames the keyboard stays open.
                gameObject.transform.position = new Vector3(_position.x, _position.y + 200, _position.z);

                //开键盘结束
            }
            else if (TouchScreenKeyboard.area.height == 0)
            {
                gameObject.transform.position = new Vector3(_position.x, _position.y, _position.z);

            }
        }

        public void BackBtnClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("rank.cancel", "clicked", "1");
            DestroyImmediate(gameObject);
        }

        /// <summary>
        /// 修改名字
        /// </summary>
        /// <param name="obj"></param>
        public void ConfirmBtnClicked(GameObject obj)
        {
            // Checks run in order: empty, then invalid characters, then unchanged. The first two
            // show a message and keep the dialog open; an unchanged name just closes it.
            if (_nameInput.text == string.Empty)
            {
                WindowManager.Instance.ShowMessageBox("名字不能为空");
                return;
            }
            if (!GameManager.Instance.IsNameValid(_nameInput.text))
            {
                WindowManager.Instance.ShowMessageBox("输入中包含非法字符，请重新输入！");
                return;
            }
            
            if(_nameInput.text == GameManager.Instance.NickName)
            {
                DestroyImmediate(gameObject);
                return;
            }
            // The request goes out and the dialog closes at once; GameManager.UpdateUserNickName
            // is passed as the callback for the response.
            Network.Instance.UpdateNickname(_nameInput.text, GameManager.Instance.UpdateUserNickName);
            DestroyImmediate(gameObject);
        }

        

        private void OnDestroy()
        {
            // Pairs with the addListener in Start so a destroyed dialog is no longer called for
            // DISAGREE_RULE.
            MessageHandler.Instance.removeListener(Scripts.Core.Message.Messages.DISAGREE_RULE, DisagreeUserRule);
        }
        void UpdateUserInfoCallback(Hashtable response)
        {
            
        }

        public void DisagreeUserRule(params object[] objs)
        {
            DestroyImmediate(gameObject);
        }
    }
}
