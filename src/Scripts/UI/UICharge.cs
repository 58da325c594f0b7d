/*
 * A coin shop window that fills its content container with one UIChargeCell per configured good,
 * skipping goods whose product id contains "noad". Each cell gets its price text, coin text, ids
 * and raw good config. The window closes on the close button, or at once when the goods list is
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UICharge : MonoBehaviour
    {
        public GameObject _content;
        public Button _btnClose;
        public Text _tips;

        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            List<Configs.Good> goods = Configs.Instance.Goods;
            // An empty list shows a network message and destroys the window; the loop below then
            // runs zero times.
            if (goods.Count == 0)
            {
                WindowManager.Instance.ShowMessageBox("无法获取商品列表，请检查网络！");
                DestroyImmediate(gameObject);
            }
            for (int i = 0; i < goods.Count; i++)
            {
                if(goods[i].apple_product_id.Contains("noad"))
                {
                    continue;
                }
                UIChargeCell cell = Instantiate(Resources.Load("prefab/UI/UIChargeCell", typeof(UIChargeCell))) as UIChargeCell;
                cell._cost.text = string.Format("{0}元", goods[i].price);
                cell._coin.text = string.Format("×{0}", goods[i].coin);
                cell.SetProductId(goods[i].apple_product_id, goods[i].id, goods[i].coin, goods[i].price);
                cell.SetGoodConfig(goods[i].source_config);
                // worldPositionStays is false so the cell takes the container's layout instead of
                // keeping its own world position.
                cell.transform.SetParent(_content.transform, false);
            }

            // The tips text is hidden for one particular channel ID.
            if (Configs.Instance.ChannelID == "ali")
            {
                _tips.gameObject.SetActive(false);
            }
        }

        void Update()
        {

        }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(gameObject);
        }
    }
}
