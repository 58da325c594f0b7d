/*
 * Popup with a shop button and a close button. The shop button opens either the charge window or a
 * share-for-gift flow.
 */
using DG.Tweening;
using Scripts.Core.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UILackMoney : MonoBehaviour
    {
        public Button _btnShop;
        public Button _btnClose;
        // Use this for initialization
        void Start()
        {
            EventTriggerListener.Get(_btnShop.gameObject).onClick += ShopBtnClicked;
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
        }

        void Update()
        {

        }

        public void ShopBtnClicked(GameObject obj)
        {
            // StoreSwitch decides which route is offered. Either way, this popup stays open until
            // the close button is pressed.
            if (GameManager.Instance.StoreSwitch)
            {
                WindowManager.Instance.ShowCharge();
            }
            else
            {
                WindowManager.Instance.ShareForGift();
            }
        }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(this.gameObject);
        }
    }
}
