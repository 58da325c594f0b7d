using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Message;

namespace Scripts.UI
{
    public class UIShareForGift : MonoBehaviour
    {
        public Button _btnShare;
        public Button _btnClose;
        public Button _btnCopy;
        public Text _url;
        public Text _gainCoin;
        public Text _tips;

        public Text _txtLink;
        public InputField _inputLink;
        // Use this for initialization
        void Start()
        {
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            EventTriggerListener.Get(_btnCopy.gameObject).onClick += CopyBtnClicked;
            EventTriggerListener.Get(_btnShare.gameObject).onClick += ShareBtnClicked;

            MessageHandler.Instance.addListener<string, int, int>(Messages.GET_SHARE_INFO, UpdateShareInfo);

            Network.Instance.GetShareInfo(GameManager.GetShareCallback);

            TrackingManager.Instance.RecordEvent("share_for_gift_show", "clicked", "1");

            _tips.text = string.Format("1.分享你的专属链接,每个好友点击链接后可为你赢得{0}个金币奖励！\n2.每天最多可以获得{1}个金币,可用于抽取皮肤.\n3.每天同一个人重复点击不会重复发放金币奖励."
            , Configs.Instance.SharePerReward, Configs.Instance.ShareRewardDayLimit);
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
        /// 复制按钮点击类型处理
        /// </summary>
        /// <param name="obj"></param>
        public void CopyBtnClicked(GameObject obj)
        {
#if(UNITY_ANDROID)
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("CopyTextToClipboard", Configs.Instance.GetRandomTitle() + " " + _url.text);
            WindowManager.Instance.ShowToast("复制成功");
#endif
        }

        /// <summary>
        /// 分享按钮点击类型处理
        /// </summary>
        /// <param name="obj"></param>
        public void ShareBtnClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("home.freecoin.go", "clicked", "1");
            WindowManager.Instance.Share(UIShare.ShareType.Gift);
        }

        /// <summary>
        /// 更新分享信息
        /// </summary>
        private void UpdateShareInfo(params object[] objs)
        {
            if (objs == null || objs.Length != 3)
            {
                return;
            }

            string url = objs[0].ToString();
            int gainCoin = int.Parse(objs[1].ToString());
            int maxCoin = int.Parse(objs[2].ToString());

            _gainCoin.text = string.Format("{0} / {1}", gainCoin, maxCoin);
            _url.text = url;
        }
    }
}
