// Stand-in for DOTween (DG.Tweening) core: tweens advanced once a frame by UnityEngine.Engine.tick, with real easing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutQuad, OutBack, OutBounce, OutElastic, OutCirc }

    public delegate void TweenCallback();

    public class Tween
    {
        internal object target;
        internal float duration, delay, waited, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool started, active = true;
        internal Action startup;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        // Waits out the delay, reads the start value, then applies the eased progress; completes at the end.
        internal void Update(float dt)
        {
            if (!started)
            {
                waited += dt;
                if (waited < delay)
                    return;
                dt = waited - delay;
                started = true;
                startup();
            }
            elapsed += dt;
            bool done = elapsed >= duration;
            apply(done ? 1f : Evaluate(ease, elapsed / duration));
            if (done)
            {
                active = false;
                if (onComplete != null) onComplete();
            }
        }

        internal void Kill(bool complete)
        {
            if (!active)
                return;
            active = false;
            if (complete)
            {
                if (!started) startup();
                apply(1f);
                if (onComplete != null) onComplete();
            }
        }

        static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.OutBack: t -= 1f; return t * t * (2.70158f * t + 1.70158f) + 1f;
                case Ease.OutElastic: return t <= 0f ? 0f : MathF.Pow(2f, -10f * t) * MathF.Sin((t - 0.075f) * 2f * MathF.PI / 0.3f) + 1f;
                case Ease.OutCirc: t -= 1f; return MathF.Sqrt(1f - t * t);
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t * (2f - t);
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e);
        }

        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && Equals(t.target, target))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        // Builds a tween from start (read when it starts) to end; lerp(start, end, eased) gives each value.
        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.tick += Tick;
                Engine.reset += tweens.Clear;
            }
            T start = default(T);
            Tweener tw = new Tweener { target = target, duration = duration };
            tw.startup = () => start = get();
            tw.apply = e => set(lerp(start, end, e));
            tweens.Add(tw);
            return tw;
        }

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active)
                    continue;
                if (t.target is UnityEngine.Object o && o == null)
                    t.active = false;
                else
                {
                    // Safe mode, as DOTween's: a tween whose setter fails (its target gone) is killed with a warning.
                    try { t.Update(dt); }
                    catch (Exception e) { t.active = false; Debug.LogWarning("DOTween safe mode: tween killed: " + e.Message); }
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t) { return t.active; }
    }
}
