/*
 * Panel for the link share reward. On start it asks the server for share info and shows today's
 * and total coins when GET_SHARE_INFO arrives with three values. Its share button opens the
 * sharing flow with the Link type. The tips text is filled from the configured picture-share coin
 * reward. The listener added in Start is removed in OnDestroy, which also runs when the close
 * button destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Message;

namespace Scripts.UI
{
    public class UIShareForLink : MonoBehaviour
    {
        public Button _btnShare;
        public Button _btnClose;
        public Text _todayCoin;
        public Text _totalCoin;
        public Text _tips;

        // Use this for initialization
        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            EventTriggerListener.Get(_btnShare.gameObject).onClick += ShareBtnClicked;

            MessageHandler.Instance.addListener<string, int, int>(Messages.GET_SHARE_INFO, UpdateShareInfo);

            Network.Instance.GetShareInfo(GameManager.GetShareCallback);

            TrackingManager.Instance.RecordEvent("share_for_gift_show", "clicked", "1");

            _tips.text = string.Format("1.通过分享可获得" + Configs.Instance.SharePicCoin + "个金币奖励" + "\n"
                + "2.每天最多可以获得一次奖励" + "\n");
        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnDestroy()
        {
            MessageHandler.Instance.removeListener<string, int, int>(Messages.GET_SHARE_INFO, UpdateShareInfo);
        }

        /// <summary>
        /// 关闭按钮点击类型处理
        /// </summary>
        /// <param name="obj"></param>
        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(gameObject);
        }

        /// <summary>
        /// 分享按钮点击类型处理
        /// </summary>
        /// <param name="obj"></param>
        public void ShareBtnClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("share_for_gift_clicked", "clicked", "1");
            WindowManager.Instance.Share(UIShare.ShareType.Link);
        }

        /// <summary>
        /// 更新分享信息
        /// </summary>
        private void UpdateShareInfo(params object[] objs)
        {
            // Any message without exactly three values, including a null array, is ignored and
            // leaves the labels as they were.
            if (objs == null || objs.Length != 3)
            {
                return;
            }

            string url = objs[0].ToString();
            // int.Parse throws a FormatException if the second or third value is not integer text;
            // e.g. values (url, 20, 100) show 20 as today's coins and 100 as the total.
            int gainCoin = int.Parse(objs[1].ToString());
            int maxCoin = int.Parse(objs[2].ToString());

            _todayCoin.text = string.Format("{0}", gainCoin);
            _totalCoin.text = string.Format("{0}", maxCoin);
        }
    }
}
