// Stand-in for DOTween (DG.Tweening): tweens and sequences that really run over game time. A
// hidden "[DOTween]" object's behaviour advances every playing tween by Time.deltaTime each
// frame. Interpolation is linear (the ease is only stored).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Constructing a tween registers it with a single runner, which each frame calls Update on
    /// every active, playing tween not nested in a sequence, then drops any that stopped. Update
    /// burns the delay, then advances position through Render, calling Rewind between loops and
    /// onComplete after the last loop. A Tweener builds its setter on first Render; a Sequence
    /// sorts its items once started and renders them over the same window.
    /// </summary>
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        OutElastic = 24
    }

    public enum RotateMode
    {
        Fast = 0
    }

    public abstract class ABSSequentiable
    {
    }

    public abstract class Tween : ABSSequentiable
    {
        // Game time adds up 1/60 s steps, so ends within this much count as reached.
        const float Epsilon = 1e-4f;

        internal bool active = true, isPlaying = true, isSequenced, started, queued;
        internal float delay, position;
        internal int loops = 1, completedLoops;
        /// <summary>
        /// The default ease here is Linear, unlike DOTween, whose default ease is OutQuad.
        /// </summary>
        internal Ease easeType = Ease.Linear;
        internal TweenCallback onComplete;

        // Length of one loop.
        internal abstract float Duration { get; }

        internal abstract bool TargetGone { get; }

        // Moves from one position to a later one within a loop.
        internal abstract void Render(float from, float to, bool callbacks);

        // Back to the start values for a new loop.
        internal abstract void Rewind();

        // Called by the runner for a playing tween that is not inside a sequence.
        internal void Update(float dt)
        {
            if (TargetGone)
            {
                active = false;
                return;
            }
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > Epsilon)
                {
                    return;
                }
                dt = Math.Max(0f, -delay);
                delay = 0f;
            }
            while (active && isPlaying)
            {
                float d = Duration;
                float to = position + dt >= d - Epsilon ? d : position + dt;
                dt -= to - position;
                Render(position, to, true);
                position = to;
                if (!active || position < d)
                {
                    return;
                }
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    active = false;
                    onComplete?.Invoke();
                    return;
                }
                position = 0f;
                Rewind();
                if (dt <= 0f || d <= 0f)
                {
                    return;
                }
            }
        }

        internal void Complete()
        {
            if (loops < 0 || TargetGone)
            {
                return;
            }
            Render(position, Duration, false);
            position = Duration;
            active = false;
            onComplete?.Invoke();
        }
    }

    public sealed class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Func<Action<float>> setup;
        Action<float> apply;

        // setup reads the start value when the tween starts and returns what sets the value at a
        // given fraction (0..1) of the way.
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            DOTweenComponent.Add(this);
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override bool TargetGone
        {
            get { return target == null; }
        }

        internal override void Render(float from, float to, bool callbacks)
        {
            if (!started)
            {
                started = true;
                apply = setup();
            }
            apply(duration <= 0f ? 1f : to / duration);
        }

        internal override void Rewind()
        {
            if (started && !TargetGone)
            {
                apply(0f);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        List<Item> items = new List<Item>();
        float duration, lastInsert;

        internal Sequence()
        {
            DOTweenComponent.Add(this);
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override bool TargetGone
        {
            get { return false; }
        }

        internal void Insert(float at, Tween tween, TweenCallback callback, float length)
        {
            if (started || !active)
            {
                return;
            }
            if (tween != null)
            {
                if (tween.isSequenced || !tween.active)
                {
                    return;
                }
                tween.isSequenced = true;
                tween.delay = 0f;
                length = tween.Duration;
            }
            if (tween != null || callback != null)
            {
                items.Add(new Item { at = at, tween = tween, callback = callback });
            }
            lastInsert = at;
            duration = Math.Max(duration, at + length);
        }

        internal float End
        {
            get { return duration; }
        }

        internal float LastInsert
        {
            get { return lastInsert; }
        }

        internal override void Render(float from, float to, bool callbacks)
        {
            if (!started)
            {
                started = true;
                items = items.OrderBy(i => i.at).ToList();
            }
            for (int n = 0; n < items.Count; n++)
            {
                Item i = items[n];
                if (i.done || i.at > to)
                {
                    continue;
                }
                if (i.tween == null)
                {
                    i.done = true;
                    if (callbacks)
                    {
                        i.callback();
                    }
                }
                else if (i.tween.TargetGone)
                {
                    // A nested tween whose target was destroyed leaves the sequence; a sequence
                    // left with nothing to do is killed.
                    items.RemoveAt(n--);
                    if (items.Count == 0 && onComplete == null)
                    {
                        active = false;
                    }
                }
                else
                {
                    float local = Math.Min(to - i.at, i.tween.Duration);
                    i.tween.Render(Math.Max(0f, from - i.at), local, callbacks);
                    i.done = local >= i.tween.Duration;
                }
                if (!active)
                {
                    return;
                }
            }
        }

        internal override void Rewind()
        {
            for (int n = items.Count - 1; n >= 0; n--)
            {
                items[n].done = false;
                if (items[n].tween != null && !items[n].tween.TargetGone)
                {
                    items[n].tween.Rewind();
                }
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    // The runner: created on first use, it advances the playing top-level tweens every frame.
    public sealed class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent s_Instance;
        readonly List<Tween> m_Tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (s_Instance == null)
            {
                // DOTween marks its runner object DontDestroyOnLoad, while this stub does not, so
                // loading a scene destroys the runner along with its tween list, and the next Add
                // creates a fresh one.
                s_Instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            if (!t.queued)
            {
                t.queued = true;
                s_Instance.m_Tweens.Add(t);
            }
        }

        void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in m_Tweens.ToArray())
            {
                if (t.active && t.isPlaying && !t.isSequenced)
                {
                    t.Update(dt);
                }
            }
            m_Tweens.RemoveAll(t =>
            {
                bool drop = !t.active || !t.isPlaying || t.isSequenced;
                if (drop)
                {
                    t.queued = false;
                }
                return drop;
            });
        }
    }
}
