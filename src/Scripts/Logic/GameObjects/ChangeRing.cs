using DG.Tweening;
using UnityEngine;

namespace Scripts.Logic.GameObjects
{
    /// <summary>
    /// After scrolling for a second it turns from its clamped tilt to the full _rotationLine angle
    /// and narrows to three quarters of its width, in 0.3 s.
    /// </summary>
    public class ChangeRing : RingBase
    {
        private static float CHANGE_TIME = 1f;
        private float _time;

        protected override Vector3 Shift(float deltaTime)
        {
            _time += deltaTime;
            if (_time >= CHANGE_TIME && _sequence == null)
            {
                Vector3 scale = transform.localScale;
                _sequence = DOTween.Sequence();
                _sequence.Append(transform.DOLocalRotate(new Vector3(0, 0, _rotationLine), 0.3f));
                _sequence.Join(transform.DOScale(new Vector3(scale.x * 0.75f, scale.y, scale.z), 0.3f));
            }
            return Vector3.zero;
        }
    }
}
