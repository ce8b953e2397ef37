// Stands in for DOTween (DG.Tweening): the tween list, advanced each frame by a hidden behaviour
// kept by DontDestroyOnLoad, the settings chained on a tween and the shortcuts the game calls.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static Runner runner;

        private class Runner : MonoBehaviour
        {
            private void Update()
            {
                foreach (Tween t in tweens.ToArray())
                    t.Advance(Time.deltaTime);
                tweens.RemoveAll(t => t.killed || t.complete);
            }
        }

        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
            StartRunner();
        }

        private static void StartRunner()
        {
            if (runner)
                return;
            // A new world: the tweens of the old one went with its runner.
            tweens.Clear();
            runner = new GameObject("[DOTween]").AddComponent<Runner>();
            UnityEngine.Object.DontDestroyOnLoad(runner.gameObject);
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            StartRunner();
            tweens.Add(tween);
            return tween;
        }

        internal static void Detach(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static void Kill(object target)
        {
            foreach (Tween t in tweens)
            {
                if (t.target == target)
                    t.killed = true;
            }
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = 0;
            float end = endValue;
            return Add(new Tweener(duration, relative => { start = getter(); end = relative ? start + endValue : endValue; }, p => setter(start + (end - start) * p)));
        }

        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
        {
            int start = 0;
            int end = endValue;
            return Add(new Tweener(duration, relative => { start = getter(); end = relative ? start + endValue : endValue; }, p => setter((int)Math.Round(start + (end - start) * (double)p))));
        }

        public static Tweener To(Func<long> getter, Action<long> setter, long endValue, float duration)
        {
            long start = 0;
            long end = endValue;
            return Add(new Tweener(duration, relative => { start = getter(); end = relative ? start + endValue : endValue; }, p => setter((long)Math.Round(start + (end - start) * (double)p))));
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            Vector3 end = endValue;
            return Add(new Tweener(duration, relative => { start = getter(); end = relative ? start + endValue : endValue; }, p => setter(Vector3.LerpUnclamped(start, end, p))));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>
        /// -1 loops forever.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.isRelative = true;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.position, v => target.position = v, endValue, duration).SetTarget(target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration).SetTarget(target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration).SetTarget(target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration).SetTarget(target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration).SetTarget(target);
        }

        /// <summary>
        /// Fast turns each axis the short way round.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            Vector3 change = Vector3.zero;
            return DOTween.Add(new Tweener(duration, relative =>
            {
                start = target.eulerAngles;
                change = new Vector3(Mathf.DeltaAngle(start.x, endValue.x), Mathf.DeltaAngle(start.y, endValue.y), Mathf.DeltaAngle(start.z, endValue.z));
            }, p => target.eulerAngles = start + change * p)).SetTarget(target);
        }

        /// <summary>
        /// Swings vibrato times about the start scale, each swing smaller, and ends on it.
        /// Elasticity scales the swings below the start.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = Vector3.one;
            return DOTween.Add(new Tweener(duration, relative => start = target.localScale, p =>
            {
                float swing = Mathf.Sin(p * Mathf.PI * vibrato) * (1 - p);
                target.localScale = start + punch * (swing < 0 ? swing * elasticity : swing);
            })).SetEase(Ease.Linear).SetTarget(target);
        }

        public static Tweener DOMove(this Rigidbody2D target, Vector2 endValue, float duration)
        {
            return DOTween.To(() => (Vector3)target.position, v => target.position = v, endValue, duration).SetTarget(target);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration).SetTarget(target);
        }

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration).SetTarget(target);
        }

        /// <summary>
        /// Kills the tweens that target this component.
        /// </summary>
        public static void DOKill(this Component target)
        {
            DOTween.Kill(target);
        }
    }
}
