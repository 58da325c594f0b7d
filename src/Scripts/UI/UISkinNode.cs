/*
 * One skin tile in the skin browser; UISkinCell sets its _skinId before Start runs. Start wires
 * the button and a SKIN_CHANGED listener, then shows the star and lock marks for that id. Clicking
 * an owned skin selects it and broadcasts SKIN_CHANGED, so every tile updates its check mark.
 * Clicking a locked skin opens a UISkinInfo dialog.
 */
using Scripts.Core.Scene;
using Scripts.Core.Message;
using Scripts.Core.Resource;
using Scripts.Core.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
	public class UISkinNode : MonoBehaviour
	{
		public Image 	_ball;
		public Image[]	_wing;
		public GameObject _ballNode;
		public GameObject _checked;
		public Button	_btnSkin;
		public int		_skinId;
		public Image	_skinBoarder;
		public Image	_iconLock;
		public Image _star;
		public Text _starCount;
		// Use this for initialization
		void Start ()
		{
			Button btn = _btnSkin.GetComponent<Button>();
			// Clearing the existing listeners first leaves a single click handler on the button.
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(()=>{SkinBtnClicked();});
			MessageHandler.Instance.addListener<int>(Messages.SKIN_CHANGED, SkinChanged);
			InitUI();
		}
		// Update is called once per frame
		void Update ()
		{
		}

		void InitUI() {
			Skin skin = SkinManager.Instance.GetSkinById(_skinId);
			if(skin.luck_star>0) {
				_star.gameObject.SetActive(true);
				_starCount.gameObject.SetActive(true);
			} else {
				_star.gameObject.SetActive(false);
				_starCount.gameObject.SetActive(false);
			}

			if(SkinManager.Instance.HasThisSkin(_skinId))
			{
				_iconLock.gameObject.SetActive(false);
			}
			else
			{
				_iconLock.gameObject.SetActive(true);
			}
		}

		public void SkinBtnClicked()
		{
			if(SkinManager.Instance.HasThisSkin(_skinId))
			{
				SkinManager.Instance.SelectedSkinId = _skinId;
				MessageHandler.Instance.notify(Messages.SKIN_CHANGED, _skinId);
			}
			else
			{
				UISkinInfo skinInfo = Instantiate(Resources.Load("prefab/UI/UISkinInfo", typeof(UISkinInfo))) as UISkinInfo;
				skinInfo.SetSkinInfo(SkinManager.Instance.GetSkinById(_skinId));
				ScenesManager.Instance.CurrentScene().AddDialog(skinInfo.gameObject, "skinInfo");
			}
		}

		void OnDestroy()
		{
			MessageHandler.Instance.removeListener(Messages.SKIN_CHANGED, SkinChanged);
		}

		private void SkinChanged(params object[] objs)
		{
			if(objs == null || objs.Length != 1) return;
			int skinId = int.Parse(objs[0].ToString());
			// Each tile compares the manager's selected id with its own, so only the newly
			// selected tile keeps its check mark.
			_checked.SetActive(SkinManager.Instance.SelectedSkinId == _skinId);
		}
	}

}
