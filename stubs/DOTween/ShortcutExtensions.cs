// Stand-in for DOTween (DG.Tweening) shortcuts: tweens are animation, so a tween here is not run and nothing is animated.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOKill(this Component target)
        {
        }

        public static void DOFade(this CanvasGroup target, float endValue, float duration)
        {
        }
    }
}
