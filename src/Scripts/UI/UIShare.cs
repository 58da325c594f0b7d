using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Scripts.Core.Message;
using cn.sharesdk.unity3d;

namespace Scripts.UI
{
    /// <summary>
    /// Bottom sheet for choosing a share platform. Set the share type with SetShareType before the
    /// user taps a platform, since every platform handler reads _type and a type of None does
    /// nothing.
    /// </summary>
    public class UIShare : MonoBehaviour
    {
        /// <summary>
        /// 背景
        /// </summary>
        public UnityEngine.UI.Image _shareBg;

        /// <summary>
        /// 关闭界面
        /// </summary>
        public Button _btnClose;

        /// <summary>
        /// 微信朋友圈
        /// </summary>
        public Button _btnWeChatFavorites;

        /// <summary>
        /// QQ分享
        /// </summary>
        public Button _btnQQ;

        /// <summary>
        /// 分享到微信
        /// </summary>
        public Button _btnWeChat;

        /// <summary>
        /// 新浪分享按钮
        /// </summary>
        public Button _btnSina;

        /// <summary>
        /// 分享SDK
        /// </summary>
        private ShareSDK ssdk;

        /// <summary>
        /// 分享类型
        /// </summary>
        private ShareType _type;

        /// <summary>
        /// 分享到哪个平台 新浪  微信 朋友圈  qq
        /// </summary>
        private PlatformType _platform;

        private bool _isHiding;

        /// <summary>
        /// 点击淡化的按钮
        /// </summary>
        public Button _btnFade;

        /// <summary>
        /// 分享的类型
        /// </summary>
        public enum ShareType
        {
            None = 0,

            /// <summary>
            /// 分享分数
            /// </summary>
            Score = 1,

            /// <summary>
            /// 分享排行榜
            /// </summary>
            Rank = 2,

            /// <summary>
            /// 分享皮肤
            /// </summary>
            Skin = 3,

            /// <summary>
            /// 分享分享链接
            /// </summary>
            Gift = 4,

            /// <summary>
            /// 分享链接
            /// </summary>
            Link = 5,
        }

        /// <summary>
        /// 初始化
        /// </summary>
        void Start()
        {
            // The SDK instance is borrowed from GameManager, so this panel only swaps its
            // shareHandler and never creates or disposes it.
            ssdk = GameManager.Instance.ShareSDK;

            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            EventTriggerListener.Get(_btnWeChatFavorites.gameObject).onClick += FriendCircleClicked;
            EventTriggerListener.Get(_btnQQ.gameObject).onClick += QQClicked;
            EventTriggerListener.Get(_btnWeChat.gameObject).onClick += WeChatClicked;
            EventTriggerListener.Get(_btnSina.gameObject).onClick += SinaBtnClicked;
            EventTriggerListener.Get(_btnFade.gameObject).onClick += FadeBtnClicked;

            // SHARE_READY is sent once the screenshot file is written, and only then does Share
            // run, so the platform stored by the tap is what Share posts to.
            MessageHandler.Instance.addListener(Messages.SHARE_READY, Share);
            MessageHandler.Instance.addListener(Messages.SHARE_SUCCESS, ShareSuccess);
            MessageHandler.Instance.addListener(Messages.SHARE_CANCEL, ShareCancel);
            MessageHandler.Instance.addListener(Messages.SHARE_FAIL, ShareFail);

            // Slides the panel up 312 units. HideDialog moves it down by the same amount, so the
            // two offsets must stay equal or the panel drifts.
            _shareBg.gameObject.transform.DOLocalMoveY(_shareBg.transform.localPosition.y + 312, 0.3f);
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// 分享成功
        /// </summary>
        /// <param name="objs"></param>
        public void ShareSuccess(params object[] objs)
        {
            HideDialog();
        }

        /// <summary>
        /// 分享取消
        /// </summary>
        /// <param name="objs"></param>
        public void ShareCancel(params object[] objs)
        {
            HideDialog();
        }

        /// <summary>
        /// 分享失败
        /// </summary>
        /// <param name="objs"></param>
        public void ShareFail(params object[] objs)
        {
            HideDialog();
        }

        /// <summary>
        /// 把界面隐藏
        /// </summary>
        public void HideDialog()
        {
            // Slides down 312 from wherever the panel is now; a second call during the animation
            // is ignored, so the panel moves and is destroyed once.
            if (_isHiding)
            {
                return;
            }
            _isHiding = true;
            Sequence sequence = DOTween.Sequence();
            sequence.Append(_shareBg.gameObject.transform.DOLocalMoveY(_shareBg.transform.localPosition.y - 312, 0.3f));
            sequence.AppendCallback
            (
                delegate ()
                {
                    // The object is destroyed after the tween, and OnDestroy unregisters the
                    // message listeners.
                    DestroyImmediate(gameObject);
                }
            );
        }

        /// <summary>
        /// 关闭按钮点击处理
        /// </summary>
        /// <param name="obj"></param>
        public void CloseBtnClicked(GameObject obj)
        {
            HideDialog();
        }

        /// <summary>
        /// 分享到新浪微博
        /// </summary>
        /// <param name="obj"></param>
        public void SinaBtnClicked(GameObject obj)
        {
            // _platform must be set before ShareImp, because Share runs later on SHARE_READY and
            // reads this field rather than a parameter.
            _platform = PlatformType.SinaWeibo;
            ShareImp(PlatformType.SinaWeibo, _type);
        }

        /// <summary>
        /// 淡化按钮被点击时
        /// </summary>
        /// <param name="obj"></param>
        public void FadeBtnClicked(GameObject obj)
        {
            HideDialog();
        }

        /// <summary>
        /// 分享到朋友圈
        /// </summary>
        /// <param name="obj"></param>
        public void FriendCircleClicked(GameObject obj)
        {
            _platform = PlatformType.WeChatMoments;
            ShareImp(PlatformType.WeChatMoments, _type);
        }

        /// <summary>
        /// QQ点击了
        /// </summary>
        /// <param name="obj"></param>
        public void QQClicked(GameObject obj)
        {
            _platform = PlatformType.QQ;
            ShareImp(PlatformType.QQ, _type);
        }

        /// <summary>
        /// 分享到微信
        /// </summary>
        /// <param name="obj"></param>
        public void WeChatClicked(GameObject obj)
        {
            _platform = PlatformType.WeChat;
            ShareImp(PlatformType.WeChat, _type);
        }

        /// <summary>
        /// 分享
        /// </summary>
        private void Share(params object[] objs)
        {
            // Only Sina Weibo gets text, title and links. Every platform shares the saved
            // screenshot as an image.
            ShareContent content = new ShareContent();

            if (_platform == PlatformType.SinaWeibo)
            {
                content.SetText(Configs.Instance.SubTitle);
                content.SetTitle(Configs.Instance.SubTitle);
                content.SetDesc(Configs.Instance.SubTitle);
                content.SetTitleUrl(GameManager.Instance.ShareUrl);
                content.SetSiteUrl(GameManager.Instance.ShareUrl);
                content.SetUrl(GameManager.Instance.ShareUrl);
                content.SetObjectID("objectid");
            }

            // This path must match the file written by UIShareTemplate, or the share points at a
            // stale or missing image.
            content.SetImagePath(Application.persistentDataPath + "/onMobileSavedScreen.png");
            content.SetShareType(cn.sharesdk.unity3d.ContentType.Image);
            // The handler is reassigned on every share because the gift shares replace it with
            // ShareForGiftHandler on the same shared SDK instance.
            ssdk.shareHandler = ShareHandler;
            ssdk.ShareContent(_platform, content);
        }

        /// <summary>
        /// On WeChat the invite is posted as plain text with the URL inline. Other platforms get a
        /// webpage card with a random title, and QQ also needs the title and site URLs.
        /// </summary>
        private void ShareForGiftAndroid(PlatformType platform)
        {
            ShareContent content = new ShareContent();
            if (platform == PlatformType.WeChat)
            {
                content.SetText(Configs.Instance.GetRandomTitle() + " " + GameManager.Instance.ShareUrl);
                content.SetShareType(cn.sharesdk.unity3d.ContentType.Text);
            }
            else
            {
                content.SetText(Configs.Instance.SubTitle);
                content.SetUrl(GameManager.Instance.ShareUrl);
                // 需求更改 分享的时候不显示温馨提示内容，显示随机文案
                string title = Configs.Instance.GetRandomTitle();
                content.SetTitle(title);
                if (platform == PlatformType.QQ)
                {
                    content.SetTitleUrl(GameManager.Instance.ShareUrl);
                    content.SetSiteUrl(GameManager.Instance.ShareUrl);
                }
                content.SetImageUrl("http://img.example/snake_file_1505530731.png");
                content.SetShareType(cn.sharesdk.unity3d.ContentType.Webpage);
            }
            ssdk.shareHandler = ShareForGiftHandler;
            ssdk.ShareContent(platform, content);
        }

        /// <summary>
        /// iOS variant, always a webpage card with a thumbnail. Sina Weibo also needs an object id.
        /// </summary>
        private void ShareForGiftiOS(PlatformType platform)
        {
            ShareContent content = new ShareContent();
            content.SetText(Configs.Instance.SubTitle);
            content.SetUrl(GameManager.Instance.ShareUrl);
            // 需求更改 分享的时候不显示温馨提示内容，显示随机文案
            string title = Configs.Instance.GetRandomTitle();
            content.SetTitle(title);
            content.SetThumbImageUrl("http://img.example/snake_file_1505530731.png");
            if (platform == PlatformType.SinaWeibo)
            {
                content.SetObjectID("objectid");
            }
            content.SetImageUrl("http://img.example/snake_file_1505530731.png");
            content.SetShareType(cn.sharesdk.unity3d.ContentType.Webpage);
            ssdk.shareHandler = ShareForGiftHandler;
            ssdk.ShareContent(platform, content);
        }

        /// <summary>
        /// 分享友情链接
        /// </summary>
        private void ShareForGift(PlatformType platform)
        {
            // An empty URL is blocked here with a message box, but a null URL is not equal to
            // string.Empty and passes through.
            if (GameManager.Instance.ShareUrl == string.Empty)
            {
                WindowManager.Instance.ShowMessageBox("分享链接不能为空");
                return;
            }
#if(UNITY_IOS)
            ShareForGiftiOS(platform);
#else
            ShareForGiftAndroid(platform);
#endif
        }

        /// <summary>
        /// 分享
        /// </summary>
        /// <param name="platform"></param>
        private void ShareImp(PlatformType platform, ShareType type)
        {
            // Rank, Score, Skin and Link first open a capture screen through WindowManager. The
            // actual post happens later on SHARE_READY. Gift posts directly without a screenshot.
            switch (type)
            {
                // 分享排行榜
                case ShareType.Rank:
                    {
                        WindowManager.Instance.ShareRank();
                        // The event name includes the platform enum name, e.g.
                        // share_rank_clicked_QQ.
                        TrackingManager.Instance.RecordEvent("share_rank_clicked_" + platform, "clicked", "1");
                        break;
                    }

                // 分享分数
                case ShareType.Score:
                    {
                        WindowManager.Instance.ShareScore();
                        TrackingManager.Instance.RecordEvent("share_score_clicked_" + platform, "clicked", "1");
                        break;
                    }

                // 分享皮肤
                case ShareType.Skin:
                    {
                        WindowManager.Instance.ShareSkin();
                        TrackingManager.Instance.RecordEvent("share_skin_clicked_" + platform, "clicked", "1");
                        break;
                    }

                // 分享分享链接
                case ShareType.Link:
                    {
                        WindowManager.Instance.ShareLink();
                        // Link records the share with the server when the button is tapped, before
                        // the SDK reports any result.
                        Network.Instance.RecordShare(null);
                        TrackingManager.Instance.RecordEvent("share_link_clicked_" + platform, "clicked", "1");
                        break;
                    }
                    
                case ShareType.Gift:
                    {
                        TrackingManager.Instance.RecordEvent("share_for_gift_clicked_" + platform, "clicked", "1");
                        ShareForGift(platform);
                        break;
                    }
            }
        }

        /// <summary>
        /// 设置分享类型
        /// </summary>
        /// <param name="type"></param>
        public void SetShareType(ShareType type)
        {
            _type = type;
        }

        void OnDestroy()
        {
            MessageHandler.Instance.removeListener(Messages.SHARE_READY, Share);
            MessageHandler.Instance.removeListener(Messages.SHARE_SUCCESS, ShareSuccess);
            MessageHandler.Instance.removeListener(Messages.SHARE_CANCEL, ShareCancel);
            MessageHandler.Instance.removeListener(Messages.SHARE_FAIL, ShareFail);
        }

        /// <summary>
        /// ShareForGift的callback;
        /// </summary>
        /// <param name="reqID"></param>
        /// <param name="state"></param>
        /// <param name="type"></param>
        /// <param name="result"></param>
        public void ShareForGiftHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            if (state == ResponseState.Success)
            {
                MessageHandler.Instance.notify(Messages.SHARE_SUCCESS);
            }
            else if (state == ResponseState.Fail)
            {
                WindowManager.Instance.ShowMessageBox("分享失败");
            }
            else if (state == ResponseState.Cancel)
            {

            }
        }

        /// <summary>
        /// Only success notifies SHARE_SUCCESS, which closes this panel. Fail shows a message and
        /// cancel does nothing here.
        /// </summary>
        public void ShareHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            if (state == ResponseState.Success)
            {
                MessageHandler.Instance.notify(Messages.SHARE_SUCCESS);
            }
            else if (state == ResponseState.Fail)
            {
                WindowManager.Instance.ShowMessageBox("分享失败");
            }
            else if (state == ResponseState.Cancel)
            {

            }
        }
    }
}
