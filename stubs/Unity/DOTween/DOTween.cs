// Stand-in for DOTween (DG.Tweening): move, scale and jump tweens on transforms and delayed calls,
// with their ease, delay and completion callback, advanced by the frame loop in simulated time.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InExpo }

    public abstract class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        internal float delay, duration, elapsed;
        /// <summary>
        /// A tween eases linearly unless SetEase is called, unlike DOTween, whose default ease is
        /// OutQuad.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;
        internal Transform target;
        bool started;

        internal Tween Run()
        {
            if (!Simulator.frameHooks.Contains(Tick)) { Simulator.frameHooks.Add(Tick); }
            running.Add(this);
            return this;
        }

        static void Tick()
        {
            foreach (Tween t in running.ToList())
            {
                if (!ReferenceEquals(t.target, null) && t.target == null) { running.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                if (t.elapsed < t.delay) { continue; }
                if (!t.started) { t.started = true; t.Begin(); }
                float x = t.duration <= 0 ? 1 : Mathf.Clamp01((t.elapsed - t.delay) / t.duration);
                t.Apply(t.ease == Ease.InExpo ? (x == 0 ? 0 : Mathf.Pow(2, 10 * (x - 1))) : x);
                if (x >= 1)
                {
                    running.Remove(t);
                    t.onComplete?.Invoke();
                }
            }
            if (running.Count == 0) { Simulator.frameHooks.Remove(Tick); }
        }

        internal virtual void Begin() { }
        internal virtual void Apply(float t) { }
    }

    public abstract class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static TweenerCore<Vector3, Vector3, VectorOptions> To(Transform target, float duration, Func<Vector3> from, Action<Vector3, float> set)
        {
            var t = new TweenerCore<Vector3, Vector3, VectorOptions> { target = target, duration = duration };
            Vector3 start = Vector3.zero;
            t.begin = () => start = from();
            t.apply = x => set(start, x);
            t.Run();
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.position, (s, x) => target.position = Vector3.Lerp(s, endValue, x));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, (s, x) => target.localScale = Vector3.Lerp(s, endValue, x));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return To(target, duration, () => target.localPosition, (s, x) =>
            {
                float hop = numJumps <= 0 ? 0 : Mathf.Abs(Mathf.Sin(x * numJumps * Mathf.PI)) * jumpPower;
                target.localPosition = Vector3.Lerp(s, endValue, x) + new Vector3(0, x >= 1 ? 0 : hop, 0);
            });
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// ignoreTimeScale is ignored: the delay advances by Time.deltaTime, so the time scale
        /// stretches it, unlike DOTween, where true makes the delay run on unscaled time.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return new TweenerCore<float, float, FloatOptions> { delay = delay, onComplete = callback }.Run();
        }
    }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal Action begin;
        internal Action<float> apply;
        internal override void Begin() { begin?.Invoke(); }
        internal override void Apply(float t) { apply?.Invoke(t); }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
    public struct FloatOptions { }
}
