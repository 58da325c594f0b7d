/*
 * Shows the skin browser panel. On start it slides in by one screen width, builds one UISkinCell
 * per skin type from SkinManager into the content object, and keeps the coin label in step with
 * COIN_CHANGED. A SKIN_UPDATED message rebuilds every cell through InitUI. Both listeners added in
 * Start are removed in OnDestroy. Back sends UIMainBack, slides the panel out the way it came and
 * destroys it when that tween ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Scripts.Core.Command;
using Scripts.Core.Resource;
using Scripts.Core.Scene;
using Scripts.Core.Message;
using Scripts.Core.Message.DelegateDef;
using Scripts.Core.Sound;
using Scripts.Core.Util;
using DG.Tweening;

namespace Scripts.UI
{
	public class UISkin : MonoBehaviour 
	{
		public Button			_btnBack;
		public GameObject 		_content;
		public Button			_btnGetSkin;
		public Button			_charge;
		public Text				_coin;
		public Image			_wingLeft;
		public Image			_wingRight;
		// Use this for initialization
		void Start ()
		{
			// Moves left by Screen.width over the shared UIMain tween time; BackBtnClicked adds
			// the same width back, so the two tweens mirror each other.
			transform.DOMoveX(transform.position.x - Screen.width, UIMain.tweenTime);
			EventTriggerListener.Get(_btnBack.gameObject).onClick += BackBtnClicked;
			EventTriggerListener.Get(_btnGetSkin.gameObject).onClick += BtnGetSkinClicked;
			EventTriggerListener.Get(_charge.gameObject).onClick += ChargeBtnClicked;
			MessageHandler.Instance.addListener<int,int>(Messages.COIN_CHANGED, CoinChanged);
			MessageHandler.Instance.addListener(Messages.SKIN_UPDATED, SkinUpdated);
			InitUI();
			// Sent only after the panel is built; BackBtnClicked sends the matching UIMainBack.
			MessageHandler.Instance.notify(Messages.UIMainMove);
		}

		private void InitUI()
		{
			List<SkinType> skinTypes = SkinManager.Instance.SkinTypes;
			float contentHeight = 0f;
			float offset = 0f;
			_coin.text = GameManager.Instance.CoinCount.ToString();

			// Old cells go through DestroyImmediate, so a rebuild on SKIN_UPDATED starts from an
			// empty content object instead of stacking new cells under old ones that Destroy would
			// leave until the end of the frame.
			UISkinCell[] cells = _content.GetComponentsInChildren<UISkinCell>();
			for(int i = 0; i < cells.Length; i++)
			{
				DestroyImmediate(cells[i].gameObject);
			}

			for(int i = 0; i < skinTypes.Count; i++) {
				UISkinCell skinCell = Instantiate(Resources.Load("prefab/UI/UISkinCell", typeof(UISkinCell))) as UISkinCell;
				List<Skin> skins = SkinManager.Instance.GetSkinsByType(skinTypes[i].id);
				// Must run before GetCellHeight below, because the height comes from the skin
				// count this call stores and is 0 until then.
				skinCell.SetSkinInfos(skins);
				skinCell.transform.SetParent(_content.transform, false);
				// Cells stack downward: offset is the negative running sum of earlier heights, so
				// with heights 520 and 320 the second cell sits 520 below its prefab position and
				// contentHeight ends at 840.
				skinCell.transform.localPosition = new Vector3(skinCell.transform.localPosition.x, skinCell.transform.localPosition.y + offset);
				offset -= skinCell.GetCellHeight();
				contentHeight += skinCell.GetCellHeight();

				skinCell._title.text = skinTypes[i].name;
				AssetRef.SetImage(skinCell._skinTitle.GetComponent<Image>(), string.Format(@"Prefab/Items/skin_title_{0}", skinTypes[i].id));
			}

			// Only the height changes, to the sum of all cell heights, so the content covers every
			// cell; the width is kept.
			_content.GetComponent<RectTransform>().sizeDelta = new Vector2(_content.GetComponent<RectTransform>().sizeDelta.x, contentHeight);
		}
		// Update is called once per frame
		void Update () 
		{
		}

		void OnDestroy()
		{
			MessageHandler.Instance.removeListener<int,int>(Messages.COIN_CHANGED, CoinChanged);
			MessageHandler.Instance.removeListener(Messages.SKIN_UPDATED, SkinUpdated);
		}

		public void BackBtnClicked(GameObject obj)
		{
			MessageHandler.Instance.notify(Messages.UIMainBack);

			transform.DOMoveX(transform.position.x+Screen.width, UIMain.tweenTime).OnComplete(()=>{
				DestroyImmediate(this.gameObject);
			});
		}

		public void BtnGetSkinClicked(GameObject obj)
		{
			GameObject go = ResLoad.Get("prefab/UI/UITomas", ResideType.None).GetGameObject();
			ScenesManager.Instance.CurrentScene().AddDialog(go, "tomas");
		}

		public void ChargeBtnClicked(GameObject obj)
		{
			if(GameManager.Instance.StoreSwitch == true)
			{
				WindowManager.Instance.ShowCharge();
			}
			else
			{
				if(Application.internetReachability == NetworkReachability.NotReachable)
				{
					WindowManager.Instance.ShowMessageBox("当前没有网络连接，无法进行分享!");
				}
				else
				{
					WindowManager.Instance.ShareForGift();
				}
			}
		}

		private void CoinChanged(params object[] objs)
		{
			_coin.text = GameManager.Instance.CoinCount.ToString();
		}

		private void SkinUpdated(params object[] objs)
		{
			InitUI();
		}
	}
}
