/*
 * Tutorial overlay that plays its guide animation and activates a start or close button depending
 * on the chosen type. Either button destroys the overlay.
 */
using Scripts.Core.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIGuide : MonoBehaviour
    {
        public enum GuideType
        {
            InGame = 1,
            MainUI = 2
        }

        public UIAnimation _guideAnimation;
        public Button _btnStart;
        public Button _btnClose;

        /// <summary>
        /// Defaults to InGame. SetType has to run before Start, because Start reads this value only
        /// once to pick a button.
        /// </summary>
        private GuideType _guideType = GuideType.InGame;
        // Use this for initialization
        void Start()
        {
            EventTriggerListener.Get(_btnStart.gameObject).onClick += StartBtnClicked;
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            _guideAnimation.Play();
            // Only the matching button is activated here; the other keeps whatever active state it
            // already had.
            if (_guideType == GuideType.InGame)
            {
                _btnStart.gameObject.SetActive(true);
            }
            else if (_guideType == GuideType.MainUI)
            {
                _btnClose.gameObject.SetActive(true);
            }
        }

        void Update()
        {
                
        }

        public void StartBtnClicked(GameObject obj)
        {
            DestroyImmediate(this.gameObject);
        }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(this.gameObject);
        }

        public void SetType(GuideType guideType)
        {
            _guideType = guideType;
        }
    }
}
