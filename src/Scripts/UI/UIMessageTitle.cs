/*
 * Shows a title and a message, both set together through SetMessage. The close button is wired to
 * CloseBtnClicked in Start, and a click destroys the whole object immediately.
 */
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Message;

namespace Scripts.UI
{
    public class UIMessageTitle : MonoBehaviour
    {
        public Text _message;
        public Text _title;
        public Button _btnClose;

        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
        }

        void Update()
        {
		
        }

        public void SetMessage(string title,string message)
        {
            _message.text = message;
            _title.text = title;
        }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(this.gameObject);
        }
    }
}
