/*
 * Skin share card for the screenshot, drawn from the skin whose id SkinManager holds as NewSkinId.
 * Start sets the ball, every wing and the type badge images from that skin, then chooses between
 * the market download hint with an icon and a QR code. A SHARE_READY listener is added in Start
 * and removed in OnDestroy.
 */
using UnityEngine;

using UnityEngine.UI;

using Scripts.Core.Message;
using Scripts.Core.Resource;

namespace Scripts.UI
{
    public class UIShareSkinMarket : MonoBehaviour
    {
        public Image _type;
        public Image[] _wings;
        public Image _ball;
        public Text _txtDownload;
        public Image _icon;
        public GameObject _qrCode;

        // Use this for initialization
        void Start()
        {
            // The type badge path is built from typeid, e.g. typeid 2 loads
            // Prefab/Items/skin_info_2.
            Skin currSkin = SkinManager.Instance.GetSkinById(SkinManager.Instance.NewSkinId);

            // 更新球体图片
            AssetRef.SetImage(_ball.GetComponent<Image>(), currSkin.icon_normal);

            // Every wing image gets the same wing sprite path; an empty array leaves the wings
            // untouched.
            for (int i = 0; i < _wings.Length; ++i)
            {
                // 更新翅膀图片
                AssetRef.SetImage(_wings[i].GetComponent<Image>(), currSkin.wing_path);
            }

            // 更新皮肤类型图片
            AssetRef.SetImage(_type.GetComponent<Image>(), string.Format("Prefab/Items/skin_info_{0}", currSkin.typeid));

            MessageHandler.Instance.addListener(Messages.SHARE_READY, ShareReady);

            if (Configs.Instance.MarketName != string.Empty)
            {
        _icon.gameObject.SetActive(true);
        _qrCode.gameObject.SetActive(false);
        _txtDownload.gameObject.SetActive(true);
        _txtDownload.text = "请前往" + Configs.Instance.MarketName + "应用商店搜索\"跳跃吧球球\"下载游戏";
            }
            else
            {
                _icon.gameObject.SetActive(false);
                _qrCode.gameObject.SetActive(true);
    _txtDownload.gameObject.SetActive(false);
}
}

    // Update is called once per frame
    void Update()
    {

    }

    public void OnDestroy()
    {
        MessageHandler.Instance.removeListener(Messages.SHARE_READY, ShareReady);
    }

    /// <summary>
    /// 分享准备完成之后的回调
    /// </summary>
    private void ShareReady(params object[] objs)
    {

    }
}
}
