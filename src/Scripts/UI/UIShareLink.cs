/*
 * Link share card that shows the configured market name in the download hint and the player's best
 * score, both read once in Start.
 */
using UnityEngine;

using UnityEngine.UI;

namespace Scripts.UI
{
    public class UIShareLink : MonoBehaviour
    {
        public Text _txtDownload;
        public Text _score;

        // Use this for initialization
        void Start()
        {
            _txtDownload.text = "请前往" + Configs.Instance.MarketName + "应用商店搜索\"跳跃吧球球\"下载游戏";
            _score.text = GameManager.Instance.BestScore.ToString();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnDestroy()
        {
        }
    }
}
