// Stand-in for DG.Tweening.TweenSettingsExtensions (DOTween): the settings src chains onto a tween.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// The end value becomes an offset from the start value.
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.m_relative = true;
            return t;
        }

        /// loops -1 repeats forever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_loops = loops == 0 ? 1 : loops;
            t.m_loopType = loopType;
            return t;
        }
    }
}
