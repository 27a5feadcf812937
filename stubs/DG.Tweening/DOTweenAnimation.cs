// Stand-in for the DOTween asset's animation component (DG.Tweening.DOTweenAnimation): keeps play, pause and direction state over game time.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1;
        public int playCount, restartCount;
        [NonSerialized] Tweener tween;

        /// <summary>
        /// This tween has no apply action, so playing only moves its timer; DOTween's component
        /// animates its target.
        /// </summary>
        Tweener Tween => tween ??= DOTween.Add(new Tweener(this, duration, null) { isPlaying = false, autoKill = false });

        public bool isPlaying => tween != null && tween.isPlaying;
        public bool isForward => tween == null || tween.isForward;

        public void DOPlay()
        {
            playCount++;
            Tween.isPlaying = !Tween.isComplete;
        }

        public void DOPause() => Tween.isPlaying = false;

        public void DORestart(bool fromHere = false)
        {
            restartCount++;
            Tween.isForward = true;
            Tween.Goto(0);
            Tween.isPlaying = true;
        }

        public void DOPlayBackwards()
        {
            Tween.isForward = false;
            Tween.isPlaying = !Tween.isComplete;
        }
    }
}
