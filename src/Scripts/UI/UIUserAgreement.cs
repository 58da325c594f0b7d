/*
 * Shows a two-button agreement panel: agreeing stores UserAgreement as "1" in PlayerPrefs and
 * removes the panel at once; disagreeing removes it and then sends the DISAGREE_RULE message.
 */
using Scripts.Core.Message;
using UnityEngine;
using UnityEngine.UI;

namespace _2048Base
{
    /// <summary>
    /// User agreement shown over the leaderboard: agreeing is remembered, disagreeing leaves.
    /// </summary>
    public class UIUserAgreement : MonoBehaviour
    {
        public Button _btnAgree;
        public Button _btnDisagree;

        void Start()
        {
            EventTriggerListener.Get(_btnAgree.gameObject).onClick += AgreeBtnClicked;
            EventTriggerListener.Get(_btnDisagree.gameObject).onClick += DisagreeBtnClicked;
        }

        public void AgreeBtnClicked(GameObject obj)
        {
            PlayerPrefs.SetString("UserAgreement", "1");
            DestroyImmediate(gameObject);
        }

        public void DisagreeBtnClicked(GameObject obj)
        {
            DestroyImmediate(gameObject);
            // DestroyImmediate runs first, so anything that handles this message no longer finds
            // the panel.
            MessageHandler.Instance.notify(Messages.DISAGREE_RULE);
        }
    }
}
