using DG.Tweening;
using UnityEngine;

namespace Scripts.Logic.GameObjects
{
    /// <summary>
    /// Swings between a tilt of _rotationRing and its opposite, one second each way.
    /// </summary>
    public class RotationRing : RingBase
    {
        protected override void Start()
        {
            base.Start();
            _sequence = DOTween.Sequence();
            _sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, -_rotationRing), 1f));
            _sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, _rotationRing), 1f));
            _sequence.SetLoops(-1);
        }
    }
}
