// Stand-in for DOTween (DG.Tweening): the shortcuts this game calls move their value from where it
// is to the end value over the duration, frame by frame, then call onComplete once. A tween whose
// target is destroyed stops without its callback. Written for this game; not DOTween's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        public TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Action<float> apply;
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener To(UnityEngine.Object target, float duration, Action<float> apply)
        {
            Tweener t = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static void Clear() => tweens.Clear();

        /// <summary>One frame of every tween, eased out as DOTween's default ease.</summary>
        internal static void Step(float deltaTime)
        {
            foreach (Tween t in tweens.ToList())
            {
                if (!t.target)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += deltaTime;
                float k = t.duration <= 0 ? 1 : Math.Min(t.elapsed / t.duration, 1);
                t.apply(1 - (1 - k) * (1 - k));
                if (k >= 1)
                {
                    tweens.Remove(t);
                    if (t.onComplete != null)
                    {
                        EngineLoop.Call(() => t.onComplete());
                    }
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = target.position;
            // This stub ignores snapping, unlike DOTween, which rounds the moved values to whole
            // numbers when snapping is true.
            return DOTween.To(target, duration, k => target.position = Vector3.LerpUnclamped(from, endValue, k));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return DOTween.To(target, duration, k => target.localScale = Vector3.LerpUnclamped(from, endValue, k));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            float from = target.localScale.x;
            return DOTween.To(target, duration, k => target.localScale = new Vector3(from + (endValue - from) * k, target.localScale.y, target.localScale.z));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = target.alpha;
            return DOTween.To(target, duration, k => target.alpha = from + (endValue - from) * k);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = target.color.a;
            return DOTween.To(target, duration, k => target.color = new Color(target.color.r, target.color.g, target.color.b, from + (endValue - from) * k));
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            float from = target.orthographicSize;
            return DOTween.To(target, duration, k => target.orthographicSize = from + (endValue - from) * k);
        }
    }

    /// <summary>The animation set up in the inspector; its look is not played here.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        /// <summary>
        /// Empty in this stub, unlike DOTween's DOTweenAnimation, where DOPlay plays the tween set
        /// up in the inspector.
        /// </summary>
        public void DOPlay()
        {
        }
    }
}
