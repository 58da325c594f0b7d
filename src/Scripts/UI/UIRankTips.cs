/*
 * Tip popup whose close button, hooked up in Start, removes it at once with DestroyImmediate.
 * UIRank opens it on the first four tip button clicks.
 */
using Scripts.Core.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIRankTips : MonoBehaviour
    {
        public Text _message;
        public Button _btnClose;
        // Use this for initialization
        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
        }

        // Update is called once per frame
        void Update()
        {

        }
        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(gameObject);
        }
    }
}
