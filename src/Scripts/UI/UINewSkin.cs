/*
 * Shows a popup for one skin. Start looks up the skin by the id given through SetSkinId and fills
 * the ball, every wing and the type badge from it. The buttons then either select the skin and
 * broadcast SKIN_CHANGED, open a skin share dialog, or close the popup. SetSkinId has to run
 * before Start, because Start reads _skinId to find the skin.
 */
using _2048Base;
using Scripts.Core.Message;
using Scripts.Core.Scene;
using Scripts.Core.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
    public class UINewSkin : MonoBehaviour
    {
        public Button _btnUseNow;
        public Button _btnShare;
        public Button _btnClose;
        private int _skinId;
        public Image _type;
        public Image[] _wings;
        public Image _ball;
        // Use this for initialization
        void Start ()
        {
            EventTriggerListener.Get(_btnUseNow.gameObject).onClick += UseNowBtnClicked;
            EventTriggerListener.Get(_btnShare.gameObject).onClick += ShareBtnClicked;
            EventTriggerListener.Get(_btnClose.gameObject).onClick += CloseBtnClicked;
            Skin skin = SkinManager.Instance.GetSkinById(_skinId);
            AssetRef.SetImage(_ball.GetComponent<Image>(), skin.icon_normal);
            for(int i=0; i<_wings.Length; i++)
            {
                AssetRef.SetImage(_wings[i].GetComponent<Image>(), skin.wing_path);
            }
            TrackingManager.Instance.RecordEvent("share_for_skin_show", "clicked", "1");
            // The badge path comes from the type id; for example, typeid 2 loads
            // Prefab/Items/skin_info_2.
            AssetRef.SetImage(_type.GetComponent<Image>(), string.Format("Prefab/Items/skin_info_{0}", skin.typeid));
        }
        public void UseNowBtnClicked(GameObject obj)
        {
            // The selection is stored first, then SKIN_CHANGED is sent with the same id, and the
            // popup is removed at once.
            SkinManager.Instance.SelectedSkinId = _skinId;

            MessageHandler.Instance.notify<int>(Messages.SKIN_CHANGED, _skinId);
            DestroyImmediate(gameObject);
        }

        public void CloseBtnClicked(GameObject obj)
        {
            DestroyImmediate(gameObject);
        }

        public void ShareBtnClicked(GameObject obj)
        {
            TrackingManager.Instance.RecordEvent("share_skin_clicked", "clicked", "1");
            UIShare us = Instantiate(Resources.Load("prefab/UI/UIShare", typeof(UIShare))) as UIShare;
            us.SetShareType(UIShare.ShareType.Skin);
            ScenesManager.Instance.CurrentScene().AddDialog(us.gameObject,"UIShare(Clone)");
        }
        public void SetSkinId(int id)
        {
            _skinId = id;
        }
        // Update is called once per frame
        void Update () {
		
        }
    }
}   
