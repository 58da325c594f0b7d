/*
 * Rank share card built for the screenshot. Start chooses between a market download hint with an
 * icon and a QR code, and SetRank fills in the rank and best score. The card listens for
 * SHARE_READY, which is sent after the screenshot file is written, and destroys itself when it
 * arrives, so it stays on screen only until the capture is done.
 */
using UnityEngine;

using UnityEngine.UI;

using Scripts.Core.Message;

namespace Scripts.UI
{
    public class UIShareRankMarket : MonoBehaviour
    {
        public Text _totalRank;
        public Text _totalRankStr;
        public Text _score;
        public Text _txtDownload;
        public Image _icon;
        public GameObject _qrCode;

        // Use this for initialization
        void Start()
        {
            MessageHandler.Instance.addListener(Messages.SHARE_READY, ShareReady);

            // A non-empty market name shows the icon and the search hint; an empty one shows the
            // QR code instead.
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
    /// 分享准备完成之后的回调，把自己调用杀掉
    /// </summary>
    private void ShareReady(params object[] objs)
    {
        // DestroyImmediate removes the card within this call, and OnDestroy then removes this
        // listener.
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// 设置排名
    /// </summary>
    /// <param name="totalRank"></param>
    public void SetRank(int totalRank)
    {
        bool isAfter500 = true;

        _totalRank.text = totalRank.ToString();
        _score.text = GameManager.Instance.BestScore.ToString();
        // Zero or negative ranks show 500+, e.g. 0 gives 500+ while 37 gives 37.
        if (totalRank <= 0)
        {
            // 如果不在前500名
            _totalRank.text = "500+";
        }
        else
        {
            _totalRank.text = totalRank.ToString();
        }

        if (!isAfter500)
        {
            _totalRankStr.transform.position = new Vector3(_totalRankStr.transform.position.x, _totalRankStr.transform.position.y - 100.0f, _totalRankStr.transform.position.z);
            _totalRank.transform.position = new Vector3(_totalRank.transform.position.x, _totalRank.transform.position.y - 100.0f, _totalRank.transform.position.z);
        }
    }
}
}
