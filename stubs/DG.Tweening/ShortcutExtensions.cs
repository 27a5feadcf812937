// Stand-in for the DOTween asset (DG.Tweening): the DO… shortcuts on components, run over game time.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Values change linearly here, while DOTween's default ease is OutQuad.
        /// </summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            var from = target.color.a;
            return DOTween.Add(new Tweener(target, duration, p => { var c = target.color; c.a = Mathf.Lerp(from, endValue, p); target.color = c; }));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            var from = target.color;
            return DOTween.Add(new Tweener(target, duration, p => target.color = Color.Lerp(from, endValue, p)));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            var from = target.fillAmount;
            return DOTween.Add(new Tweener(target, duration, p => target.fillAmount = Mathf.Lerp(from, endValue, p)));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            var tweens = DOTween.Of(target);
            foreach (var t in tweens)
            {
                if (complete) t.Goto(t.isForward ? t.duration : 0);
                DOTween.activeTweens.Remove(t);
            }
            return tweens.Length;
        }

        public static int DOComplete(this Component target)
        {
            var tweens = DOTween.Of(target);
            foreach (var t in tweens)
            {
                t.Goto(t.isForward ? t.duration : 0);
                t.isPlaying = false;
                if (t.autoKill) DOTween.activeTweens.Remove(t);
            }
            return tweens.Length;
        }

        public static int DORestart(this Component target)
        {
            var tweens = DOTween.Of(target);
            foreach (var t in tweens)
            {
                t.isForward = true;
                t.Goto(0);
                t.isPlaying = true;
            }
            return tweens.Length;
        }
    }
}
