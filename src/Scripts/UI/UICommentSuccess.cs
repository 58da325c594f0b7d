/*
 * A confirmation popup whose only behaviour is destroying itself when its confirm button is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UICommentSuccess : MonoBehaviour
    {
        public Button _btnConfirm;
        void Start()
        {
            EventTriggerListener.Get(_btnConfirm.gameObject).onClick += ConfirmBtnClicked;
        }


        public void ConfirmBtnClicked(GameObject obj)
        {
            DestroyImmediate(gameObject);
        }

        void Update()
        {

        }
    }
}
