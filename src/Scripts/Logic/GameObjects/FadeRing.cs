using DG.Tweening;
using UnityEngine;

namespace Scripts.Logic.GameObjects
{
    /// <summary>
    /// Its picture (_body) goes out for 0.6 s after every second shown; the hoop still counts
    /// while it is out.
    /// </summary>
    public class FadeRing : RingBase
    {
        public GameObject _body;

        protected override void Start()
        {
            base.Start();
            _sequence = DOTween.Sequence();
            _sequence.AppendInterval(1f);
            _sequence.AppendCallback(() => { _body.SetActive(false); });
            _sequence.AppendInterval(0.6f);
            _sequence.AppendCallback(() => { _body.SetActive(true); });
            _sequence.SetLoops(-1);
        }
    }
}
