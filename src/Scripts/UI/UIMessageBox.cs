/*
 * Shows one message string set through SetMessage. The close button is wired to CloseBtnClicked in
 * Start, and a click destroys the whole object immediately.
 */
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Message;

namespace Scripts.UI
{
    public class UIMessageBox : MonoBehaviour
    {
        public Text _message;
        public Button _btnClose;

        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
        }

        void Update()
        {
		
        }

        public void SetMessage(string message)
        {
            _message.text = message;
        }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(this.gameObject);
        }
    }
}
