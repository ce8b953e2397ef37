// Stands in for DOTween (DG.Tweening): own code that really tweens over frame time. A tween
// captures its start value on its first update, writes the eased value through its setter each
// frame, reaches its end value exactly on its last frame and then runs OnComplete once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        OutQuad,
        InCirc,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast
    }

    public enum LogBehaviour
    {
        ErrorsOnly
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool isRelative;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool started;
        internal bool complete;
        internal bool killed;
        private float elapsed;

        /// <summary>
        /// The length of one pass, or of every pass; an endless tween counts as one.
        /// </summary>
        public float Duration(bool includeLoops = true)
        {
            return includeLoops && loops > 1 ? duration * loops : duration;
        }

        public CustomYieldInstruction WaitForCompletion()
        {
            return new Completion(this);
        }

        private class Completion : CustomYieldInstruction
        {
            private readonly Tween tween;

            public Completion(Tween tween)
            {
                this.tween = tween;
            }

            public override bool keepWaiting
            {
                get { return !tween.complete && !tween.killed; }
            }
        }

        internal abstract void Startup();

        /// <summary>
        /// Shows one pass at the given position from 0 to duration.
        /// </summary>
        internal abstract void RenderPass(float position);

        internal bool TargetGone
        {
            get { return target is UnityEngine.Object o && !o; }
        }

        internal void Advance(float dt)
        {
            if (killed || complete)
                return;
            if (TargetGone)
            {
                killed = true;
                return;
            }
            elapsed += dt;
            if (elapsed < delay)
                return;
            Render(elapsed - delay);
        }

        /// <summary>
        /// Shows the tween at a time from its start, loops included, and completes it at its end.
        /// </summary>
        internal void Render(float time)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            bool end = loops >= 0 && time >= duration * loops;
            int loop = duration > 0 ? (int)(time / duration) : 0;
            float position = time - loop * duration;
            if (end)
            {
                loop = Math.Max(loops - 1, 0);
                position = duration;
            }
            RenderPass(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - position : position);
            if (end && !complete)
            {
                complete = true;
                onComplete?.Invoke();
            }
        }

        internal static float Evaluate(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1 - Mathf.Cos(p * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(p * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * p) - 1) / 2;
                case Ease.InCirc: return 1 - Mathf.Sqrt(1 - p * p);
                case Ease.OutBack: return 1 + 2.70158f * (p - 1) * (p - 1) * (p - 1) + 1.70158f * (p - 1) * (p - 1);
                default: return 1 - (1 - p) * (1 - p);
            }
        }
    }

    public class Tweener : Tween
    {
        private readonly Action<bool> startup;
        private readonly Action<float> apply;

        internal Tweener(float duration, Action<bool> startup, Action<float> apply)
        {
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup()
        {
            startup(isRelative);
        }

        internal override void RenderPass(float position)
        {
            apply(Evaluate(ease, duration > 0 ? position / duration : 1));
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> tweens = new List<(float, Tween)>();
        private readonly List<(float at, TweenCallback callback)> callbacks = new List<(float, TweenCallback)>();
        private float lastAppend;
        private float lastPosition = -1;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            lastAppend = duration;
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastAppend, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Detach(t);
            tweens.Add((atPosition, t));
            duration = Math.Max(duration, atPosition + t.delay + t.Duration());
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            callbacks.Add((duration, callback));
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void RenderPass(float position)
        {
            foreach (var item in tweens)
            {
                float local = position - item.at - item.tween.delay;
                if (local < 0 && !item.tween.started)
                    continue;
                item.tween.Render(Mathf.Clamp(local, 0, item.tween.Duration()));
            }
            foreach (var item in callbacks)
            {
                if (lastPosition < item.at && item.at <= position)
                    item.callback();
            }
            lastPosition = position >= duration ? -1 : position;
        }
    }
}
