// Stand-in for DG.Tweening.ShortcutExtensions (DOTween): the DO* tweens on a Transform that src starts.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Position(target, endValue, duration, -1);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Position(target, new Vector3(endValue, 0f, 0f), duration, 0);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Position(target, new Vector3(0f, endValue, 0f), duration, 1);
        }

        /// To the Euler angles, turning the shortest way.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Vector3Tweener(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue,
                duration, -1, true));
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Play(new Vector3Tweener(target, () => target.localScale, v => target.localScale = v,
                new Vector3(0f, endValue, 0f), duration, 1, false));
        }

        private static Tweener Position(Transform target, Vector3 endValue, float duration, int axis)
        {
            return DOTween.Play(new Vector3Tweener(target, () => target.position, v => target.position = v, endValue,
                duration, axis, false));
        }
    }
}
