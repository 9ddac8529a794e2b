// Stand-in for the DOTween plug-in: the tweens the code starts, advanced each frame in game time
// (or unscaled time with SetUpdate(true)), with OnComplete called when they end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        OutQuad = 6
    }

    public abstract class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        static bool hooked;

        internal float duration;
        internal float elapsed;
        internal bool independentUpdate;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool killed;

        internal static void Start(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.Ticked += Advance;
            }
            running.Add(t);
        }

        static void Advance()
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.killed)
                {
                    running.Remove(t);
                    continue;
                }
                t.elapsed += t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                float p = t.duration <= 0 ? 1f : Mathf.Clamp01(t.elapsed / t.duration);
                t.Apply(t.ease == Ease.Linear ? p : 1f - (1f - p) * (1f - p), p);
                if (p >= 1f)
                {
                    running.Remove(t);
                    if (t.onComplete != null) t.onComplete();
                }
            }
        }

        /// <summary>eased is the eased progress, raw the linear one (punches use it).</summary>
        internal abstract void Apply(float eased, float raw);

        public void Kill()
        {
            killed = true;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    sealed class ValueTweener : Tweener
    {
        readonly Action<float, float> apply;

        internal ValueTweener(float duration, Action<float, float> apply)
        {
            this.duration = duration;
            this.apply = apply;
        }

        internal override void Apply(float eased, float raw)
        {
            apply(eased, raw);
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Run(float duration, Action<float, float> apply)
        {
            ValueTweener t = new ValueTweener(duration, apply);
            Tween.Start(t);
            return t;
        }

        /// <summary>
        /// snapping is ignored here and in the two local moves below, so positions pass through
        /// fractional values; DOTween rounds them to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = target.position;
            return Run(duration, (p, r) => { if (target) target.position = Vector3.Lerp(from, endValue, p); });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = target.localPosition;
            return Run(duration, (p, r) => { if (target) target.localPosition = Vector3.Lerp(from, endValue, p); });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = target.localPosition.x;
            return Run(duration, (p, r) =>
            {
                if (!target) return;
                Vector3 v = target.localPosition;
                v.x = from + (endValue - from) * p;
                target.localPosition = v;
            });
        }

        /// <summary>
        /// vibrato and elasticity are ignored here: the scale rises toward from plus punch and
        /// falls back in one sine arch that is zero at both ends, instead of DOTween's several
        /// vibrations. For example, at r 0.5 it gives sin(π/2) × 0.5, so from plus half the punch.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = target.localScale;
            return Run(duration, (p, r) =>
            {
                if (target) target.localScale = from + punch * (float)Math.Sin(r * Math.PI) * (1f - r);
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = target.alpha;
            return Run(duration, (p, r) => { if (target) target.alpha = from + (endValue - from) * p; });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independentUpdate = isIndependentUpdate;
            return t;
        }
    }
}
