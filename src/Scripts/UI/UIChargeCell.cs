/*
 * One purchasable item in the shop windows. After creating it, the window fills its texts and
 * calls SetProductId and SetGoodConfig. A click refuses to start while PurchaseManager still holds
 * an order id. Otherwise it shows a loading indicator and records product, coins and price on
 * PurchaseManager. It then passes a JSON payload of session, user and device ids, plus the decoded
 * good config, to a static doPay method through the Android Java bridge.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIChargeCell : MonoBehaviour
    {
        public Text _coin;
        public Text _cost;
        public Button _btnIAP;

        private int _coinCount = 0;
        private int _price = 0;

        public Image _imgRemoveAd;
        public Image _imgCoin;
        private string _productId = string.Empty;
        private string _goodId = string.Empty;
        private string _good_config = string.Empty;
        void Start()
        {
            EventTriggerListener.Get(_btnIAP.gameObject).onClick += IAPBtnClicked;
        }

        public void IAPBtnClicked(GameObject obj)
        {
            // A non-empty CurrentOrderId means an earlier purchase is still being handled, so a
            // second order is blocked.
            if (PurchaseManager.Instance.CurrentOrderId != string.Empty)
            {
                WindowManager.Instance.ShowMessageBox("当前有未处理完的订单，请稍候再试！");
                return;
            }
            WindowManager.Instance.ShowLoadingProgress(string.Empty);
            // Stored on the shared PurchaseManager so code handling the payment result can read
            // which product, coin count and price were bought.
            PurchaseManager.Instance.CurrentProductId = _productId;
            PurchaseManager.Instance.CurrentProductCoin = _coinCount;
            PurchaseManager.Instance.CurrentPrice = _price;
            Debug.LogWarning("unity_purchase_goods:" + PurchaseManager.Instance.CurrentPrice);
            Debug.LogWarning("unity_purchase_goods");
            Hashtable paramsTable = new Hashtable();
            Hashtable user_info = new Hashtable();
            user_info.Add("sid", GameManager.Instance.SessionId);
            user_info.Add("uid", GameManager.Instance.UserId);
            user_info.Add("device_id", DeviceManager.Instance.DeviceId);
            paramsTable.Add("user_info", user_info);
            // _good_config has to be a JSON object string for this cast; the decoded table is
            // nested as good_info beside user_info.
            Hashtable good_info = (Hashtable)JSON.JsonDecode(_good_config);
            paramsTable.Add("good_info", good_info);

            string payParams = JSON.JsonEncode(paramsTable);
            AndroidJavaObject activity = null;
            // currentActivity is the running Unity Android activity, passed as the first argument
            // to doPay; only the class wrapper is disposed by the using block.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
            using (AndroidJavaClass cls = new AndroidJavaClass("com.torlatia.jumpball.pay.PayHelper"))
            {
                if (cls != null)
                {
                    cls.CallStatic("doPay", new System.Object[] { activity, payParams });
                }
            }
        }

        /// <summary>
        /// 设置ProductId
        /// </summary>
        /// <param name="productId"></param>
        /// <param name="goodId"></param>
        public void SetProductId(string productId, string goodId, int coin, int price)
        {
            // Called by the shop window right after creating the cell and before any click, so
            // IAPBtnClicked reads these values.
            _productId = productId;
            _goodId = goodId;
            _coinCount = coin;
            _price = price;
        }

        public void SetGoodConfig(string good_config)
        {
            _good_config = good_config;
        }

        void Update()
        {

        }
    }
}
