// Stands in for DOTween (DG.Tweening, a Unity store asset): the tween itself, its settings (relative,
// ease, completion callback), the eases and the hidden runner that advances every tween each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, OutBounce }

    /// <summary>Fast and FastBeyond360 go the shortest way to the target angles; LocalAxisAdd turns by
    /// the angles about the local axes. WorldAxisAdd is not called by the scripts and behaves as Fast.</summary>
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal bool relative;
        internal Ease ease = Ease.OutQuad;    // DOTween's default ease
        internal TweenCallback onComplete;
        // Given the relative flag, reads the start value and returns the setter for an eased 0..1
        // (which must give exactly the end value at 1).
        internal Func<bool, Action<float>> begin;
        Action<float> apply;

        /// <summary>One frame: false once the tween is over (finished, or its target destroyed).</summary>
        internal bool Step(float dt)
        {
            if (target == null) return false;
            if (apply == null) apply = begin(relative);
            elapsed += dt;
            float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
            apply(t >= 1f ? 1f : Eased(ease, t));
            if (t < 1f) return true;
            if (onComplete != null)
            {
                try { onComplete(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return false;
        }

        static float Eased(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return t * (2f - t);    // OutQuad, and Unset
            }
        }

        /// <summary>Starts a tween on the runner: it reads its start value on its first update, so
        /// the settings chained after the DO call apply.</summary>
        internal static Tweener Run<T>(Object target, float duration, Func<T> get, Action<T> set, Func<T, bool, T> end, Func<T, T, float, T> lerp)
        {
            Tweener tween = new Tweener { target = target, duration = duration };
            tween.begin = rel =>
            {
                T a = get(), b = end(a, rel);
                return e => set(e >= 1f ? b : lerp(a, b, e));
            };
            TweenRunner.Get().tweens.Add(tween);
            return tween;
        }
    }

    public sealed class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween { t.relative = isRelative; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    /// <summary>Advances the tweens each frame over scaled time, as DOTween's own hidden object does.
    /// Kept across scene loads; made again if it was destroyed (its tweens go with it).</summary>
    sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner current;
        internal readonly List<Tween> tweens = new List<Tween>();

        internal static TweenRunner Get()
        {
            if (current == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                current = go.AddComponent<TweenRunner>();
            }
            return current;
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
                if (!t.Step(Time.deltaTime)) tweens.Remove(t);
        }
    }
}
