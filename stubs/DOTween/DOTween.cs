// Replacement for the outside DOTween library: tweens of transforms over the simulated clock,
// with eases, loops, speed-based durations, OnComplete/OnStepComplete and DOKill. Only the
// members the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { OutQuad, Linear, InOutQuad, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        internal Transform target;
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 endValue, startValue;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal bool speedBased, started, killed;
        internal TweenCallback onComplete, onStepComplete;

        public Tween SetEase(Ease e) { ease = e; return this; }
        public Tween SetLoops(int count, LoopType type) { loops = count; loopType = type; return this; }
        public Tween SetSpeedBased(bool isSpeedBased = true) { speedBased = isSpeedBased; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }
        public Tween OnStepComplete(TweenCallback action) { onStepComplete = action; return this; }

        static float Evaluate(Ease e, float t)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return t * (2 - t);
            }
        }

        /// <summary>Advances by dt; true when the tween has ended.</summary>
        internal bool Update(float dt)
        {
            if (killed || target == null) return true;
            if (!started)
            {
                started = true;
                startValue = getter();
                if (speedBased) duration = duration <= 0 ? 0 : (endValue - startValue).magnitude / duration;
            }
            elapsed += dt;
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            bool back = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
            setter(back ? Vector3.Lerp(endValue, startValue, Evaluate(ease, t)) : Vector3.Lerp(startValue, endValue, Evaluate(ease, t)));
            if (t < 1) return false;
            completedLoops++;
            elapsed = 0;
            onStepComplete?.Invoke();
            if (killed) return true;
            if (loops < 0 || completedLoops < loops) return killed;
            killed = true;
            onComplete?.Invoke();
            return true;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tween Add(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            var t = new Tween { target = target, getter = getter, setter = setter, endValue = end, duration = duration };
            if (tweens.Count == 0) Host.tickers.Add(Tick);
            tweens.Add(t);
            return t;
        }

        static void Tick()
        {
            foreach (Tween t in tweens.ToArray())
            {
                bool done;
                try { done = t.Update(Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); done = true; }
                if (done) tweens.Remove(t);
            }
            if (tweens.Count == 0) Host.tickers.Remove(Tick);
        }

        internal static int Kill(Transform target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || !ReferenceEquals(t.target, target)) continue;
                n++;
                t.killed = true;
                if (complete) { t.setter(t.endValue); t.onComplete?.Invoke(); }
            }
            return n;
        }
    }

    public static class ShortcutExtensions
    {
        static Tween Axis(Transform t, float to, float duration, int axis, bool scale)
        {
            Func<Vector3> get = () => scale ? t.localScale : t.localPosition;
            Action<Vector3> set = v => { if (scale) t.localScale = v; else t.localPosition = v; };
            return DOTween.Add(t, () => Pick(get(), axis), v =>
            {
                Vector3 cur = get();
                if (axis == 0) cur.x = v.x; else if (axis == 1) cur.y = v.x; else cur.z = v.x;
                set(cur);
            }, new Vector3(to, 0, 0), duration);
        }

        static Vector3 Pick(Vector3 v, int axis) { return new Vector3(axis == 0 ? v.x : axis == 1 ? v.y : v.z, 0, 0); }

        public static Tween DOLocalMoveX(this Transform t, float to, float duration) { return Axis(t, to, duration, 0, false); }
        public static Tween DOLocalMoveY(this Transform t, float to, float duration) { return Axis(t, to, duration, 1, false); }
        public static Tween DOLocalMoveZ(this Transform t, float to, float duration) { return Axis(t, to, duration, 2, false); }
        public static Tween DOScaleZ(this Transform t, float to, float duration) { return Axis(t, to, duration, 2, true); }

        public static Tween DOScale(this Transform t, Vector3 to, float duration)
        {
            return DOTween.Add(t, () => t.localScale, v => t.localScale = v, to, duration);
        }

        /// <summary>
        /// This stub lerps the raw Euler angles, so a turn from 350° to 10° goes 340° backwards,
        /// unlike DOTween's default Fast mode, which takes the shortest way.
        /// </summary>
        public static Tween DOLocalRotate(this Transform t, Vector3 to, float duration)
        {
            return DOTween.Add(t, () => t.localEulerAngles, v => t.localEulerAngles = v, to, duration);
        }

        public static int DOKill(this Transform t, bool complete = false) { return DOTween.Kill(t, complete); }
    }
}
