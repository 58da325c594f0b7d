using UnityEngine;
using DG.Tweening;

namespace Scripts.UI {
    public class LocalMovement : MonoBehaviour {
		public Vector3 _startPos = Vector3.zero;
		public Vector3 _endPos = Vector3.zero;
		// Use this for initialization
		void Start () {
			// Loops forever: glide to _endPos over 1.5 s, snap back to _startPos, then wait 3 s.
			Sequence mySequence = DOTween.Sequence();
			mySequence.Append(transform.DOLocalMove (_endPos, 1.5f));
			mySequence.Append(transform.DOLocalMove (_startPos, 0f));
			mySequence.AppendInterval(3f);
			mySequence.SetLoops (-1);
		}
		
		// Update is called once per frame
		void Update () {
			
		}
	}
}
