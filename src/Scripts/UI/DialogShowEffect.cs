using UnityEngine;
using DG.Tweening;

namespace Scripts.UI {
    public class DialogShowEffect : MonoBehaviour {
		public float _apearTime = 0.3f;
		public float _amplitude = 1.0f;
		public float _period = 0.2f;
		// Use this for initialization
		void Start () {
            // Pops the dialog from 80% to full size with an elastic overshoot over _apearTime
            // seconds.
            transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            transform.DOScale(1, _apearTime).SetEase(Ease.OutElastic, _amplitude, _period);	
		}
		
		// Update is called once per frame
		void Update () {
			
		}
	}
}
