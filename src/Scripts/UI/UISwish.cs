/*
 * Floating score pop-up. SetSwishPoint picks the count image by number. Start runs two parallel
 * sequences that each rise 20 units over 0.8 s and then fade one image over 1 s, and the first
 * sequence destroys the object when it ends, about 1.8 s in.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.UI
{
	public class UISwish : MonoBehaviour
	{
		public Image	_swish;
		public Image	_swishCount;
		public int		_swishPoint;
		// Use this for initialization
		void Start ()
		{
			_swishCount.gameObject.SetActive(true);
			_swish.gameObject.SetActive(true);
			Sequence seq = DOTween.Sequence();
			seq.Append(transform.DOLocalMoveY(transform.localPosition.y + 20, 0.8f));
			seq.Append(_swishCount.DOFade(0.0f, 1f));

			Sequence seq2 = DOTween.Sequence();
			seq2.Append(transform.DOLocalMoveY(transform.localPosition.y + 20, 0.8f));
			seq2.Append(_swish.DOFade(0f, 1f));

			seq.AppendCallback(()=>{DestroyImmediate(this.gameObject);});
		}
		// Update is called once per frame
		void Update ()
		{
		}

		public void SetSwishPoint(int swishPoint)
		{
			_swishPoint = swishPoint;
			Scripts.Core.Resource.AssetRef.SetImage(_swishCount.GetComponent<Image>(), string.Format(@"Prefab/Items/x{0}", _swishPoint));
		}
	}

}
