/*
 * A shop window that lists every configured good as a UIChargeCell and also offers a rewarded
 * video within a daily allowance of views. Start builds the cells, registers for AD_STATE_CHANGED
 * and CHARGE_GIFT_UPDATE, reads the seconds left in today and sets the ad buttons through
 * RefreshAdState; OnDestroy removes both listeners. Update counts those seconds down once per
 * second for the countdown label. AD_STATE_CHANGED redraws the buttons, while CHARGE_GIFT_UPDATE
 * closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Message;
using Scripts.Utils;

namespace Scripts.UI
{
    public class UIChargeAd : MonoBehaviour
    {
        public GameObject _content;
        public Button _btnClose;
        public Text _tips;
        public Button _btnEnableAd;
        public Button _btnDisableAd;

        /// <summary>
        /// Seconds built up toward the next one-second tick of the countdown.
        /// </summary>
        private float _timeDelta = 0;
        /// <summary>
        /// Seconds until the end of today, taken from TimeUtil in Start; Update lowers it by one
        /// per tick and shows 00:00:00 once it reaches 0.
        /// </summary>
        private int _leftSeconds = 0;
        public Text _enableTxt;
        public Text _disableTxt;
        public Text _countTxt;
        public Image _imgCount;
        public Image _imgReady;
        public Button _btnRestore;
        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            EventTriggerListener.Get(_btnEnableAd.gameObject).onClick += AdEnableBtnClicked;
            EventTriggerListener.Get(_btnDisableAd.gameObject).onClick += AdDisableBtnClicked;
            EventTriggerListener.Get(_btnRestore.gameObject).onClick += RestoreBtnClicked;

            List<Configs.Good> goods = Configs.Instance.Goods;
            MessageHandler.Instance.addListener(Messages.AD_STATE_CHANGED, AdStateChange);
            MessageHandler.Instance.addListener(Messages.CHARGE_GIFT_UPDATE, RemoveAdStateUpdated);
            if (goods.Count == 0)
            {
                WindowManager.Instance.ShowMessageBox("无法获取商品列表，请检查网络！");
                DestroyImmediate(gameObject);
            }
            for (int i = 0; i < goods.Count; i++)
            {
                UIChargeCell cell = Instantiate(Resources.Load("prefab/UI/UIChargeCell", typeof(UIChargeCell))) as UIChargeCell;
                cell._cost.text = string.Format("{0}元", goods[i].price);
                cell._coin.text = string.Format("×{0}", goods[i].coin);
                cell.SetProductId(goods[i].apple_product_id, goods[i].id, goods[i].coin, goods[i].price);
                cell.SetGoodConfig(goods[i].source_config);
                cell.transform.SetParent(_content.transform, false);
                // The remove-ad good gets its own labels. With the charge gift open it shows its
                // coins plus ad removal and the coin icon; otherwise the coin count is replaced by
                // a remove-ad label and icon.
                if (goods[i].apple_product_id == "com.torlatia.jumpball.removead")
                {
                    if (Configs.Instance.IsChargeGiftOpen)
                    {
                        cell._coin.text = string.Format("×{0} + 去广告", goods[i].coin);
                        cell._imgCoin.gameObject.SetActive(true);
                        cell._imgRemoveAd.gameObject.SetActive(false);
                    }
                    else
                    {
                        cell._imgCoin.gameObject.SetActive(false);
                        cell._imgRemoveAd.gameObject.SetActive(true);
                        cell._coin.text = "移除广告";
                    }
                }
            }

            if (Configs.Instance.ChannelID == "ali")
            {
                _tips.gameObject.SetActive(false);
            }

            // Read before RefreshAdState because its no-views branch prints this countdown.
            _leftSeconds = TimeUtil.GetTodayLeftSeconds();
            RefreshAdState();

            // Tells AdManager that later ad calls belong to the Charge module, the same module
            // RefreshAdState checks for a ready video.
            AdManager.Instance.CurrentModuleType = AdManager.ModuleType.Charge;

            // The restore button appears only during review and only while ads have not been
            // removed.
            _btnRestore.gameObject.SetActive(Configs.Instance.IsInReview && !AdManager.Instance.HasRemovedAd);
        }
        void Update()
        {
            if(_leftSeconds <= 0)
            {
                _countTxt.text = "00:00:00";
                return;
            }
            _timeDelta += Time.deltaTime;
            // Strict test against one second; resetting to 0 drops any time past the second
            // instead of carrying it over.
            if (_timeDelta > 1)
            {
                _leftSeconds -= 1;
                _timeDelta = 0;
                _countTxt.text = TimeUtil.GetLeftSecondsFormat(_leftSeconds);
            }
        }

        private void OnDestroy()
        {
            MessageHandler.Instance.removeListener(Messages.AD_STATE_CHANGED, AdStateChange);
            MessageHandler.Instance.removeListener(Messages.CHARGE_GIFT_UPDATE, RemoveAdStateUpdated);
        }

        void AdStateChange(params object[] objs)
        {
            RefreshAdState();
        }

        void RemoveAdStateUpdated(params object[] objs)
        {
            DestroyImmediate(gameObject);
        }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(gameObject);
        }

        public void AdEnableBtnClicked(GameObject obj)
        {
            if (AdManager.Instance.RemainCount > 0)
            {
                // The report is sent before the video is requested.
                Network.Instance.ReportRecommendPerform(RecommendType.Shop, AdTypeId.Charge, null);
                AdManager.Instance.ShowRewardVideoAd("Charge");
                // Only this handler closes the window after starting the ad; AdDisableBtnClicked
                // starts the same video but leaves the window open.
                DestroyImmediate(gameObject);
            }
            else
            {
                WindowManager.Instance.ShowMessageBox("今日次数已用完！");
            }
        }

        public void AdDisableBtnClicked(GameObject obj)
        {
            if (AdManager.Instance.RemainCount > 0)
            {
                Network.Instance.ReportRecommendPerform(RecommendType.Shop, AdTypeId.Charge, null);
                AdManager.Instance.ShowRewardVideoAd("Charge");
            }
            else
            {
                WindowManager.Instance.ShowMessageBox("今日次数已用完！");
            }
        }

        public void RestoreBtnClicked(GameObject obj)
        {
            Debug.LogWarning("unity_ad:restoreproduct");
            PurchaseManager.Instance.RestoreProduct();
        }

        public void RefreshAdState()
        {
            // Three states. With views left and a video ready, the free button shows. With views
            // left but no video ready, the disabled button shows as preparing. With no views left,
            // the disabled button shows the countdown to the end of the day.
            if (AdManager.Instance.RemainCount > 0)
            {
                if (AdManager.Instance.IsRewardVideoAdAvailable(AdManager.ModuleType.Charge))
                {
                    _btnEnableAd.gameObject.SetActive(true);
                    _btnDisableAd.gameObject.SetActive(false);


                    // Reported each time the ready state is drawn, which includes every
                    // AD_STATE_CHANGED while a video is available.
                    Network.Instance.ReportRecommendPerform(RecommendType.Shop, AdTypeId.ChargeReady, null);
                    _enableTxt.text = "免费";
                    _imgCount.gameObject.SetActive(false);
                    _imgReady.gameObject.SetActive(false);
                }
                else
                {
                    _btnEnableAd.gameObject.SetActive(false);
                    _btnDisableAd.gameObject.SetActive(true); _countTxt.gameObject.SetActive(false);
                    _disableTxt.gameObject.SetActive(true);
                    _disableTxt.text = "准备中";
                    _imgCount.gameObject.SetActive(false);
                    _imgReady.gameObject.SetActive(true);
                }

            }
            else
            {
                _btnEnableAd.gameObject.SetActive(false);
                _btnDisableAd.gameObject.SetActive(true);
                _countTxt.text = TimeUtil.GetLeftSecondsFormat(_leftSeconds);
                _countTxt.gameObject.SetActive(true);
                _disableTxt.gameObject.SetActive(false);
                _imgCount.gameObject.SetActive(true);
                _imgReady.gameObject.SetActive(false);
            }
        }
    }
}
