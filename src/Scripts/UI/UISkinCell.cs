/*
 * Builds one skin-type row of the skin browser. SetSkinInfos spawns a UISkinNode for each skin and
 * sets its ball icon, wing images, a border chosen by ownership, and a check mark for the selected
 * skin. GetCellHeight turns the stored skin count into the pixel height that UISkin uses to stack
 * rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Core.Scene;
using Scripts.Core.Message;
using Scripts.Core.Command;
using Scripts.Core.Resource;
using Scripts.Core.Sound;
using Scripts.Core.Message.DelegateDef;

namespace Scripts.UI
{
	public class UISkinCell : MonoBehaviour
	{
		public GameObject 	_content;
		public Text			_title;
		public Image		_skinTitle;
		private int			_skinCount;
		private int 		SKIN_NODE_IN_ROW = 3;
		// Use this for initialization
		void Start ()
		{
		}

		// Update is called once per frame
		void Update ()
		{
		}

		public void SetSkinInfos(List<Skin> skins)
		{
			_skinCount = skins.Count;
			for(int i = 0; i < skins.Count; i++)
			{
				UISkinNode node = Instantiate(Resources.Load("prefab/UI/UISkinNode", typeof(UISkinNode))) as UISkinNode;
				node.transform.SetParent(_content.transform, false);
				node._ballNode.gameObject.SetActive(true);
				AssetRef.SetImage(node._ball.GetComponent<Image>(), skins[i].icon_normal);
				node._ball.SetNativeSize();
				if(skins[i].id == SkinManager.Instance.SelectedSkinId)
				{
					node._checked.SetActive(true);
				}
				else
				{
					node._checked.SetActive(false);
				}
				if(SkinManager.Instance.HasThisSkin(skins[i].id))
				{
					AssetRef.SetImage(node._skinBoarder.GetComponent<Image>(), @"Prefab/Items/skin_boarder");
				}
				else
				{
					AssetRef.SetImage(node._skinBoarder.GetComponent<Image>(), @"Prefab/Items/skin_board_disable");
				}
				// The node reads this id in its own Start, which runs after this call, to set its
				// lock and star marks.
				node._skinId = skins[i].id;
				for(int j = 0; j < node._wing.Length; j++)
				{
					AssetRef.SetImage(node._wing[j].GetComponent<Image>(), skins[i].wing_path);
				}
			}
		}

		public int GetCellHeight()
		{
			if(_skinCount <= 0) return 0;
			// Nodes sit three to a row: 100, plus 200 per row, plus 20 per full row of three. Four
			// skins give 100 + 2*200 + 1*20 = 520, and three skins give 320.
			return 100 + ((_skinCount-1)/SKIN_NODE_IN_ROW + 1)*200  + _skinCount/SKIN_NODE_IN_ROW*20;
		}
	}

}
