/*
 * Runs the remove-ads purchase dialog. Confirm starts an order for the configured goods entry
 * whose Apple product id contains "noad". The dialog closes itself on the close button or when a
 * CHARGE_GIFT_UPDATE message arrives.
 */
using Scripts.Core.Message;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIRemoveAd : MonoBehaviour
    {
        public Button _btnClose;
        public Button _btnConfirm;

        // Use this for initialization
        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            EventTriggerListener.Get(_btnConfirm.gameObject).onClick += ConfirmBtnClicked;
            MessageHandler.Instance.addListener(Messages.CHARGE_GIFT_UPDATE, RemoveAdStateUpdated);
        }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(gameObject);
        }

        public void ConfirmBtnClicked(GameObject obj)
        {
            // A non-empty CurrentOrderId means an earlier order is still pending, so the dialog
            // only shows a message box and starts nothing.
            if (PurchaseManager.Instance.CurrentOrderId != string.Empty)
            {
                WindowManager.Instance.ShowMessageBox("当前有未处理完的订单，请稍候再试！");
                return;
            }
            WindowManager.Instance.ShowLoadingProgress(string.Empty);
            // Each matching entry stores its product id, coin and price on PurchaseManager and
            // creates an order. If several entries match, the stored fields end up holding the
            // last one.
            for (int i = 0; i < Configs.Instance.Goods.Count; i++)
            {
                if (Configs.Instance.Goods[i].apple_product_id.Contains("noad"))
                {
                    PurchaseManager.Instance.CurrentProductId = Configs.Instance.Goods[i].apple_product_id;
                    PurchaseManager.Instance.CurrentProductCoin = Configs.Instance.Goods[i].coin;
                    PurchaseManager.Instance.CurrentPrice = Configs.Instance.Goods[i].price;
                    Network.Instance.CreateOrder(Configs.Instance.Goods[i].id, GameManager.CreateOrderResp);
                }
            }
        }

        void OnDestroy()
        {
            // Unregistering here keeps the message from reaching this destroyed dialog.
            MessageHandler.Instance.removeListener(Messages.CHARGE_GIFT_UPDATE, RemoveAdStateUpdated);
        }

        private void RemoveAdStateUpdated(params object[] objs)
        {
            DestroyImmediate(gameObject);
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
