// Stand-in for DOTween (DG.Tweening): a tween of a CanvasGroup's alpha that advances with the loop's
// time, applies its ease and calls OnComplete at its end (not when killed).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InCirc }

    public delegate void TweenCallback();

    public class Tween
    {
        internal Action<float> apply;
        internal float duration, elapsed;
        internal Ease ease = Ease.Unset;
        internal TweenCallback onComplete;
        internal bool killed;

        public void Kill() { killed = true; DOTween.Tweens.Remove(this); }

        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            float t = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
            apply(ease == Ease.InCirc ? 1f - (float)Math.Sqrt(1f - t * t) : t);
            if (t < 1f) return;
            DOTween.Tweens.Remove(this);
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();

        /// <summary>Called by StandIn.Loop once a frame, after Update.</summary>
        internal static void Tick(float deltaTime)
        {
            foreach (var tween in Tweens.ToArray())
                if (!tween.killed) tween.Advance(deltaTime);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Fades the group's alpha from its value when the tween starts to endValue.</summary>
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            var tween = new Tweener { duration = duration };
            float? start = null;
            tween.apply = t => { start = start ?? target.alpha; target.alpha = start.Value + (endValue - start.Value) * t; };
            DOTween.Tweens.Add(tween);
            return tween;
        }
    }
}
