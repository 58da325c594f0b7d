using DG.Tweening;
using UnityEngine;

namespace Scripts.Logic.GameObjects
{
    /// <summary>
    /// Pulses its size: 1.2 times larger and back, 0.8 s per pulse.
    /// </summary>
    public class ShakeScaleRing : RingBase
    {
        protected override void Start()
        {
            base.Start();
            Vector3 scale = transform.localScale;
            _sequence = DOTween.Sequence();
            _sequence.Append(transform.DOScale(new Vector3(scale.x * 1.2f, scale.y * 1.2f, scale.z), 0.4f));
            _sequence.Append(transform.DOScale(scale, 0.4f));
            _sequence.SetLoops(-1);
        }
    }
}
