/*
 * Dialog for a skin the player lacks. SetSkinInfo fills the type title, ball and wing images, and
 * a tip chosen by the skin's luck star cost. The close button destroys the dialog. The lottery
 * button opens the UITomas dialog and then destroys this one.
 */
using Scripts.Core.Scene;
using Scripts.Core.Message;
using Scripts.Core.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
	public class UISkinInfo : MonoBehaviour
	{
		public Image[] _wings;
		public Image _ball;
		public Text		_tips;
		public Text		_unLockTips;
		public Button _btnClose;

		public Image _title;

		public Button _btnUnlock;
		public Button _lottery;
		// Use this for initialization
		void Start ()
		{
			EventTriggerListener.Get(_btnClose.gameObject).onClick += this.CloseBtnClicked;
			EventTriggerListener.Get(_lottery.gameObject).onClick += this.LotteryBtnClicked;
		}

		// Update is called once per frame
		void Update ()
		{
		}

		public void LotteryBtnClicked(GameObject obj)
		{
			GameObject go = ResLoad.Get("prefab/UI/UITomas", ResideType.None).GetGameObject();
			ScenesManager.Instance.CurrentScene().AddDialog(go, "tomas");
			DestroyImmediate(this.gameObject);
		}

		public void CloseBtnClicked(GameObject obj)
		{
			DestroyImmediate(this.gameObject);
		}

		public void SetSkinInfo(Skin skin)
		{
			AssetRef.SetImage(_title.GetComponent<Image>(), string.Format(@"Prefab/Items/skin_info_{0}", skin.typeid));
			AssetRef.SetImage(_ball.GetComponent<Image>(), skin.icon_normal);
			for(int i = 0; i < _wings.Length; i++)
			{
				AssetRef.SetImage(_wings[i].GetComponent<Image>(), skin.wing_path);
			}
			
			// A positive luck_star puts the star count in the tip and shows the unlock button;
			// otherwise the tip points to the lottery and the button is hidden.
			if(skin.luck_star > 0)
			{
				_tips.text = string.Format("收集{0}个幸运星可以获得", skin.luck_star);
				_btnUnlock.gameObject.SetActive(true);
			}
			else
			{
				_tips.text = "打开扭蛋有机会获得";
				_btnUnlock.gameObject.SetActive(false);
			}
		}
	}

}
