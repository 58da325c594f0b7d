// Stand-in for DOTween's extension methods (DG.Tweening): the shortcuts that create tweens on
// transforms and images, and the settings and control calls the game uses on tweens.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here, so values are never rounded to whole numbers, unlike DOTween,
        /// where true snaps them; the same holds for DOLocalMoveY, DOMoveX and DOMoveY.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return t => target.localPosition = Lerp(from, endValue, t);
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.localPosition.y;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    target.localPosition = new Vector3(p.x, from + (endValue - from) * t, p.z);
                };
            });
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.position.x;
                return t =>
                {
                    Vector3 p = target.position;
                    target.position = new Vector3(from + (endValue - from) * t, p.y, p.z);
                };
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.position.y;
                return t =>
                {
                    Vector3 p = target.position;
                    target.position = new Vector3(p.x, from + (endValue - from) * t, p.z);
                };
            });
        }

        // Fast mode: each axis turns the short way round (at most 180 degrees).
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // mode is ignored, so every mode turns each axis the short way; in DOTween,
            // FastBeyond360 and the axis-add modes can turn past 180 degrees.
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localEulerAngles;
                Vector3 change = new Vector3(Turn(endValue.x - from.x), Turn(endValue.y - from.y), Turn(endValue.z - from.z));
                return t => target.localRotation = Quaternion.Euler(new Vector3(from.x + change.x * t, from.y + change.y * t, from.z + change.z * t));
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t => target.localScale = Lerp(from, endValue, t);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        static float Turn(float degrees)
        {
            degrees %= 360f;
            return degrees > 180f ? degrees - 360f : degrees < -180f ? degrees + 360f : degrees;
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return t =>
                {
                    Color c = target.color;
                    target.color = new Color(c.r, c.g, c.b, from + (endValue - from) * t);
                };
            });
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isSequenced)
            {
                t.isPlaying = true;
                DOTweenComponent.Add(t);
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isSequenced)
            {
                t.isPlaying = false;
            }
            return t;
        }

        // Kill(true) first takes a tween of finite loops to its end and calls its OnComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.isSequenced)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t.active = false;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.End, t, null, 0f);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(s.LastInsert, t, null, 0f);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Insert(s.End, null, callback, 0f);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.Insert(s.End, null, null, interval);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onComplete = action;
            }
            return t;
        }

        // On a sequence the delay comes once, before the first loop.
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.started && !t.isSequenced)
            {
                t.delay = delay;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            if (t != null && t.active)
            {
                // Only the ease type is kept: amplitude and period are dropped, while DOTween
                // stores them as the overshoot or amplitude and the period of elastic and back
                // eases.
                t.easeType = ease;
            }
            return t;
        }

        // -1 repeats forever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && t.active && !t.started && !t.isSequenced)
            {
                t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            }
            return t;
        }
    }
}
