/*
 * A purchase result popup: SetCoin fills the message and the coin amount, and the confirm and
 * close buttons both destroy it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIChargeSuccess : MonoBehaviour
    {
        public Button _btnConfirm;
        public Button _btnClose;
        public Image _imgCoin;
        public Text _txtTips;
        public Text _coin;
        void Start()
        {
            EventTriggerListener.Get(_btnConfirm.gameObject).onClick += ConfirmBtnClicked;
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
        }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(gameObject);
        }

        public void ConfirmBtnClicked(GameObject obj)
        {
            DestroyImmediate(gameObject);
        }

        public void SetCoin(int coin, string tips = "购买成功")
        {
            _txtTips.text = tips;
            // An amount of 0 or less hides both the amount text and the coin icon, leaving only
            // the message, which defaults to the purchase success text.
            if (coin > 0)
            {
                _coin.text = string.Format("+{0}", coin);
            }
            else
            {
                _coin.gameObject.SetActive(false);
                _imgCoin.gameObject.SetActive(false);
            }
        }

        void Update()
        {

        }
    }
}
