// Stand-in for DOTween (DG.Tweening): tweens that change their target over their duration as the
// stand-in engine's frames pass (each takes its start value when it starts), eases, OnUpdate,
// ElapsedDirectionalPercentage, DOKill, Kill, and sequences that run their parts in order.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using N = System.Numerics;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these two eases exist in this stub, where DOTween offers many more.
    /// </summary>
    public enum Ease { InQuad, OutQuad }

    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate;
        internal bool complete;

        internal abstract void Advance(float deltaTime);
    }

    public sealed class Tweener : Tween
    {
        readonly Action start;
        readonly Action<float> apply;
        bool started;

        internal Tweener(object target, float duration, Action start, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.start = start;
            this.apply = apply;
            DOTween.active.Add(this);
        }

        internal override void Advance(float deltaTime)
        {
            if (!started)
            {
                started = true;
                start();
            }
            elapsed = Math.Min(duration, elapsed + deltaTime);
            float p = duration > 0 ? elapsed / duration : 1;
            apply(ease == Ease.InQuad ? p * p : p * (2 - p));
            onUpdate?.Invoke();
            complete = elapsed >= duration;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<object> parts = new List<object>();

        internal Sequence() { DOTween.active.Add(this); }

        internal Sequence Add(object part)
        {
            if (part is Tween tween) DOTween.active.Remove(tween);
            parts.Add(part);
            return this;
        }

        internal override void Advance(float deltaTime)
        {
            while (parts.Count > 0)
            {
                if (parts[0] is TweenCallback callback)
                {
                    parts.RemoveAt(0);
                    callback();
                    continue;
                }
                var tween = (Tween)parts[0];
                tween.Advance(deltaTime);
                // Time left over when a part finishes is dropped, not carried into the next part.
                // A later part therefore only begins counting time from the following frame,
                // whereas DOTween's sequences run their parts on one continuous timeline.
                deltaTime = 0;
                if (!tween.complete) return;
                parts.RemoveAt(0);
            }
            complete = true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in active.ToList().Where(active.Contains))
            {
                try
                {
                    tween.Advance(deltaTime);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception: " + e);
                    tween.complete = true;
                }
                if (tween.complete) active.Remove(tween);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = default(Vector3);
            return new Tweener(t, duration, () => from = t.position, p => t.position = Vector3.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration)
        {
            N.Quaternion from = default(N.Quaternion), to = default(N.Quaternion);
            return new Tweener(t, duration, () => { from = t.rotation; to = Transform.LookRotation(towards - t.position); },
                p => t.rotation = N.Quaternion.Slerp(from, to, p));
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(t, duration, () => from = t.localPosition.y, p => { Vector3 v = t.localPosition; v.y = from + (endValue - from) * p; t.localPosition = v; });
        }

        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(t, duration, () => from = t.localPosition.z, p => { Vector3 v = t.localPosition; v.z = from + (endValue - from) * p; t.localPosition = v; });
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(t, duration, () => from = t.anchoredPosition.x, p => t.anchoredPosition = new Vector2(from + (endValue - from) * p, t.anchoredPosition.y));
        }

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration)
        {
            Vector2 from = default(Vector2);
            return new Tweener(t, duration, () => from = t.sizeDelta, p => t.sizeDelta = from + (endValue - from) * p);
        }

        public static Tweener DOColor(this Material m, Color endValue, float duration)
        {
            Color from = default(Color);
            return new Tweener(m, duration, () => from = m.color, p => m.color = Color.LerpUnclamped(from, endValue, p));
        }

        /// <summary>Kills the tweens of this target and says how many there were.</summary>
        public static int DOKill(this Material m) => DOTween.active.RemoveAll(t => ReferenceEquals(t.target, m));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) => s.Add(t);
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(callback);
        public static float ElapsedDirectionalPercentage(this Tween t) => t.duration > 0 ? t.elapsed / t.duration : 1;
    }

    /// <summary>
    /// Kill takes no complete argument here, so it cannot jump a tween to its end value as
    /// DOTween's Kill(true) does.
    /// </summary>
    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it stands; its callbacks no longer run.</summary>
        public static void Kill(this Tween t) => DOTween.active.Remove(t);
    }
}
