using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
	/// <summary>
	/// Toast that stays one second and then removes itself.
	/// </summary>
	public class UIToast : MonoBehaviour
	{

		public Image	_toast;
		public Text		_message;
		// Use this for initialization
		void Start ()
		{
			_toast.gameObject.SetActive(true);
			Sequence seq = DOTween.Sequence();
			seq.SetDelay(1f);
			seq.AppendCallback(()=>{DestroyImmediate(this.gameObject);});
		}
		// Update is called once per frame
		void Update ()
		{
		}

		public void SetMessage(string msg)
		{
			_message.text = msg;
		}

	}

}
