/*
 * Shows the result of a remove-ads purchase: both buttons just destroy the dialog, and SetCoin
 * switches it to the layout that shows granted coins.
 */
using UnityEngine;
using Scripts.Core.Message;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIRemoveAdSuccess : MonoBehaviour
    {
        public Button _btnConfirm;
        public Button _btnClose;
        public Text _coin;
        public Image _imgCoin;
        public Text _tips1;
        public Text _tips2;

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

        /// <summary>
        /// Prefixes the amount with a plus sign, so 200 becomes "+200". It shows the coin image,
        /// amount and first tip, and hides the second tip.
        /// </summary>
        public void SetCoin(int coin)
        {
            _coin.text = string.Format("+{0}", coin);
            _imgCoin.gameObject.SetActive(true);
            _coin.gameObject.SetActive(true);
            _tips1.gameObject.SetActive(true);
            _tips2.gameObject.SetActive(false);
        }
        void Update()
        {

        }
    }
}
