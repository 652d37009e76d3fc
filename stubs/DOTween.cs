// Stand-in for the DG.Tweening tween library: each tween moves its value from the current one to
// the end over its duration in the frame loop, on scaled time or, with SetUpdate(true), unscaled;
// Linear, OutBack and InOutQuint curves (OutQuad when none is set); OnComplete runs once at the
// end. A tween whose target is destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, OutQuad, OutBack, InOutQuint }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float elapsed;
        internal bool unscaled;
        internal Ease ease = Ease.OutQuad;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal bool done;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                    {
                        const float c1 = 1.70158f, c3 = c1 + 1f;
                        float u = t - 1f;
                        return 1f + c3 * u * u * u + c1 * u * u;
                    }
                case Ease.InOutQuint:
                    return t < 0.5f ? 16f * t * t * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 5) / 2f;
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }

        internal void Advance(float scaledDelta, float unscaledDelta)
        {
            if (!target)
            {
                done = true;
                return;
            }
            elapsed += unscaled ? unscaledDelta : scaledDelta;
            float t = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
            apply(t >= 1f ? 1f : Evaluate(ease, t));
            if (t >= 1f)
            {
                done = true;
                onComplete?.Invoke();
            }
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener To(UnityEngine.Object target, float duration, Action<float> apply)
        {
            Tweener t = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static void Update(float scaledDelta, float unscaledDelta)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.done) t.Advance(scaledDelta, unscaledDelta);
            }
            tweens.RemoveAll(t => t.done);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The start value is read here, when the tween is created. DOTween reads it when the tween
        /// starts, on its first update, so a change made in between is seen by DOTween but not by
        /// this stub.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localPosition;
            return DOTween.To(target, duration, e => target.localPosition = start + (endValue - start) * e);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float start = target.localPosition.y;
            return DOTween.To(target, duration, e =>
            {
                Vector3 p = target.localPosition;
                p.y = start + (endValue - start) * e;
                target.localPosition = p;
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return DOTween.To(target, duration, e => target.position = start + (endValue - start) * e);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.localScale;
            return DOTween.To(target, duration, e => target.localScale = start + (endValue - start) * e);
        }

        /// <summary>LocalAxisAdd turns by the given angles about the local axes on top of the current rotation.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            // Every mode except LocalAxisAdd lerps the Euler angles, so Fast can turn the long way
            // (350 to 10 passes 180), and WorldAxisAdd sets an absolute rotation. DOTween's Fast
            // takes the shortest way, and its WorldAxisAdd adds the angles about world axes.
            Quaternion start = mode == RotateMode.LocalAxisAdd ? target.localRotation : target.rotation;
            Vector3 startEuler = target.eulerAngles;
            return DOTween.To(target, duration, e =>
            {
                if (mode == RotateMode.LocalAxisAdd) target.localRotation = start * Quaternion.Euler(endValue * e);
                else target.eulerAngles = startEuler + (endValue - startEuler) * e;
            });
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color start = target.color;
            return DOTween.To(target, duration, e => target.color = Color.Lerp(start, endValue, e));
        }

        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            Color start = target.color;
            return DOTween.To(target, duration, e => target.color = Color.Lerp(start, endValue, e));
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

        /// <summary>True runs the tween on unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }
    }
}

namespace DG.Tweening.Core.Easing
{
    /// <summary>The game imports this namespace and uses nothing in it.</summary>
    internal static class EasingNamespace { }
}
