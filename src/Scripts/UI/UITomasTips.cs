/*
 * Help popup for the lottery screen: Start hides both tip texts and hooks the close button, which
 * destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
	public class UITomasTips : MonoBehaviour
	{
		public Button _btnClose;
		public Text _txtTips1;
		public Text _txtTips2;

		// Use this for initialization
		void Start ()
		{
			EventTriggerListener.Get(_btnClose.gameObject).onClick += this.CloseBtnClicked;
			_txtTips1.gameObject.SetActive(false);
			_txtTips2.gameObject.SetActive(false);
		}

		// Update is called once per frame
		void Update ()
		{
		}

		public void CloseBtnClicked(GameObject obj)
		{
			DestroyImmediate(this.gameObject);
		}
	}

}
