// Stand-in for the DOTween asset (DG.Tweening): tweens run over game time.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Runs once over its duration with no delay, loops or ease, stepping by Time.deltaTime on each
    /// Engine tick.
    /// </summary>
    public class Tweener
    {
        public readonly object target;
        public readonly float duration;
        public float elapsed;
        public bool isPlaying = true, isForward = true;
        internal bool autoKill = true;
        readonly Action<float> apply;

        internal Tweener(object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
        }

        public bool isComplete => isForward ? elapsed >= duration : elapsed <= 0;

        internal void Goto(float time)
        {
            elapsed = Mathf.Clamp(time, 0, duration);
            apply?.Invoke(duration > 0 ? elapsed / duration : isForward ? 1 : 0);
        }

        internal void Step(float dt)
        {
            var end = isForward ? duration : 0;
            var next = elapsed + (isForward ? dt : -dt);
            Goto(Math.Abs(end - next) < 1e-4f ? end : next);
            if (isComplete) isPlaying = false;
        }
    }

    public static class DOTween
    {
        public static readonly List<Tweener> activeTweens = new();
        static readonly Action tick = Tick;

        internal static Tweener Add(Tweener t)
        {
            if (!Engine.tickers.Contains(tick)) Engine.tickers.Add(tick);
            activeTweens.Add(t);
            return t;
        }

        internal static Tweener[] Of(object target) => activeTweens.Where(t => t.target == target).ToArray();

        static void Tick()
        {
            foreach (var t in activeTweens.ToArray())
            {
                if (t.target is UnityEngine.Object o && o == null) { activeTweens.Remove(t); continue; }
                if (!t.isPlaying) continue;
                t.Step(Time.deltaTime);
                if (!t.isPlaying && t.autoKill) activeTweens.Remove(t);
            }
        }
    }
}
