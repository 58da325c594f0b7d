/*
 * Score share card for the screenshot. Start chooses between the market download hint with an icon
 * and a QR code. SetScore writes the score and, when a rank string exists, a line built from it. A
 * SHARE_READY listener is registered in Start and removed in OnDestroy.
 */
using UnityEngine;

using UnityEngine.UI;

using Scripts.Core.Message;

namespace Scripts.UI
{
    public class UIShareScoreMarket : MonoBehaviour
    {
        public Text _score;
        public Text _percent;
        public Text _txtDownload;
        public Image _icon;
        public GameObject _qrCode;
        // Use this for initialization
        void Start()
        {
            MessageHandler.Instance.addListener(Messages.SHARE_READY, ShareReady);
            // Same rule as the other market cards: a non-empty market name shows the icon and
            // hint, and an empty one shows the QR code.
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

    /// <summary>
    /// 设置分数
    /// </summary>
    /// <param name="score"></param>
    public void SetScore(int score, float percent)
    {
        _score.text = score.ToString();
        // An empty RankStr hides the percent label entirely rather than showing empty text.
        if (GameManager.Instance.RankStr != string.Empty)
        {
            _percent.gameObject.SetActive(true);
            _percent.text = string.Format("打败了" + GameManager.Instance.RankStr + "的玩家");
        }
        else
        {
            _percent.gameObject.SetActive(false);
        }
    }
}
}
