// Stand-in for DOTween's DG.Tweening tweens: plain C# tweens advanced by the stand-in engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }
    public delegate void TweenCallback();

    namespace Core
    {
        public delegate T DOGetter<out T>();
        public delegate void DOSetter<in T>(T pNewValue);
    }

    /// <summary>A running tween: delay, loops, ease and callbacks, stepped by DOTween's update.</summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal bool isRelative, isPlaying = true, active = true, started;
        internal AnimationCurve easeCurve;
        internal TweenCallback onComplete;

        /// <summary>Captures the start value (DOTween does it when the delay has passed).</summary>
        internal abstract void Startup();
        /// <summary>Writes the value for an eased fraction.</summary>
        internal abstract void Apply(float eased);

        float Ease(float t)
        {
            if (easeCurve != null) return easeCurve.Evaluate(t);
            return -t * (t - 2f); // DOTween's default ease, OutQuad
        }

        void ApplyAt(float t, int loopIndex)
        {
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1) t = 1f - t;
            Apply(Ease(t));
        }

        /// <summary>Advances by dt seconds; false once the tween is dead.</summary>
        internal bool Step(float dt)
        {
            if (!active) return false;
            if (target is UnityEngine.Object o && o == null) { active = false; return false; }
            if (!isPlaying) return true;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return true;
                dt = elapsedDelay - delay;
            }
            if (!started) { started = true; Startup(); }
            position += dt;
            if (duration <= 0f) position = 0f;
            while (position >= duration)
            {
                if (loops >= 0 && completedLoops + 1 >= loops)
                {
                    ApplyAt(1f, completedLoops);
                    active = false;
                    onComplete?.Invoke();
                    return false;
                }
                position -= duration;
                completedLoops++;
                if (duration <= 0f) break;
            }
            ApplyAt(duration > 0f ? position / duration : 1f, completedLoops);
            return true;
        }
    }

    public abstract class Tweener : Tween { }

    /// <summary>A tweener over a value of type T read and written through a getter and setter.</summary>
    public sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly T endValue;
        readonly Func<T, T, T> add;
        readonly Func<T, T, bool, T> change;   // (start, end, relative) -> change
        readonly Func<T, T, float, T> evaluate; // (start, change, eased) -> value
        T startValue, changeValue;

        internal TweenerCore(Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, T> add, Func<T, T, bool, T> change, Func<T, T, float, T> evaluate)
        {
            this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration;
            this.add = add; this.change = change; this.evaluate = evaluate;
        }

        internal override void Startup()
        {
            startValue = getter();
            changeValue = change(startValue, isRelative ? add(startValue, endValue) : endValue, isRelative);
        }

        internal override void Apply(float eased) { setter(evaluate(startValue, changeValue, eased)); }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        public static TweenerCore<float> To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float>(() => getter(), v => setter(v), endValue, duration,
                (a, b) => a + b, (s, e, r) => e - s, (s, c, k) => s + c * k), null);
        }

        static int lastFrame;

        internal static T Add<T>(T t, object target) where T : Tween
        {
            // FrameLoop.Reset (tests) drops every Ticked subscriber and restarts the frame count:
            // forget the tweens of before and subscribe again (at most once).
            if (Time.frameCount < lastFrame) tweens.Clear();
            lastFrame = Time.frameCount;
            t.target = target;
            tweens.Add(t);
            FrameLoop.Ticked -= Update;
            FrameLoop.Ticked += Update;
            return t;
        }

        static void Update()
        {
            lastFrame = Time.frameCount;
            foreach (Tween t in tweens.ToArray())
                if (!t.Step(Time.deltaTime)) tweens.Remove(t);
        }
    }

    /// <summary>DOTween's settings and control methods (TweenSettingsExtensions, TweenExtensions).</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.easeCurve = animCurve; return t; }
        /// <summary>loops -1 repeats forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.started) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }
        /// <summary>True: runs on unscaled time; the stand-in engine has no Time.timeScale, so all time is unscaled.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = delay; return t; }
        /// <summary>Makes the end value an offset from the start value; only before the tween starts.</summary>
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { if (!t.started) t.isRelative = isRelative; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is (src always passes complete = false).</summary>
        public static void Kill(this Tween t, bool complete)
        {
            if (t != null) t.active = false;
        }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.isPlaying = false; return t; }
    }
}
