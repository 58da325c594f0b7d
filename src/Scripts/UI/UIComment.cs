/*
 * A review prompt that shows the selected skin's ball icon and wing image. The comment button
 * marks the player as having commented, opens the store review page and closes the prompt; the
 * close button only closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Resource;

namespace Scripts.UI
{
    public class UIComment : MonoBehaviour
    {
        public Button _btnShare;
        public Button _btnClose;
        public Image[] _wings;
        public Image _ball;
        void Start()
        {
            EventTriggerListener.Get(_btnShare.gameObject).onClick += CommentBtnClicked;
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            // Looked up by SelectedSkinId; the same wing image is applied to every entry in
            // _wings.
            Skin skin = SkinManager.Instance.GetSkinById(SkinManager.Instance.SelectedSkinId);
            AssetRef.SetImage(_ball.GetComponent<Image>(), skin.icon_normal);
            for (int i = 0; i < _wings.Length; i++)
            {
                AssetRef.SetImage(_wings[i].GetComponent<Image>(), skin.wing_path);
            }
        }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(gameObject);
        }

        public void CommentBtnClicked(GameObject obj)
        {
            // Set before the page opens, so the flag is recorded even though the prompt is
            // destroyed right after.
            GameManager.Instance.HasComment = true;
            Application.OpenURL("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=YOUR_APP_ID");
            DestroyImmediate(gameObject);
        }

        void Update()
        {

        }
    }
}
