/*
 * Quit confirmation dialog: confirm quits the application, while the close button or the Escape
 * key destroys the dialog. However it closes, OnDestroy clears GameManager.HasAlert.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI {
    public class UIAlert : MonoBehaviour {

        public Button _btnConfirm;
        public Button _btnClose;

        // Use this for initialization
        void Start() {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            EventTriggerListener.Get(_btnConfirm.gameObject).onClick += ConfirmBtnClicked;
        }

        // Update is called once per frame
        void Update() {
            if (Input.GetKeyDown(KeyCode.Escape)) {
                DestroyImmediate(this.gameObject);
            }
        }

        public void CloseBtnClicked(GameObject obj) {
            DestroyImmediate(this.gameObject);
        }

        public void ConfirmBtnClicked(GameObject obj) {
            Application.Quit();
        }

        void OnDestroy() {
            GameManager.Instance.HasAlert = false;
        }
    }
}
