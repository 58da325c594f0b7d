using UnityEngine;

namespace Scripts.Logic.GameObjects
{
    /// <summary>
    /// Slides up and down along its line, tilted by _rotationLine. RingFactory keeps these rings in
    /// a narrower band (-1.5..1.9) so the slide stays on screen.
    /// </summary>
    public class MovingRing : RingBase
    {
        private static float AMPLITUDE = 0.3f;
        private static float PERIOD = 2f;
        private float _time;

        protected override Vector3 Shift(float deltaTime)
        {
            _time += deltaTime;
            float distance = AMPLITUDE * (float)System.Math.Sin(_time * 2 * System.Math.PI / PERIOD);
            double angle = _rotationLine * System.Math.PI / 180;
            return new Vector3(-(float)System.Math.Sin(angle) * distance, (float)System.Math.Cos(angle) * distance, 0);
        }
    }
}
