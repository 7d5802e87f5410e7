// Stand-in for DG.Tweening.Tween (DOTween): the base of tweens and sequences; plays its cycle the set number of
// loops (Restart or Yoyo) and can be moved to any point of its time line.
namespace DG.Tweening
{
    public abstract class Tween
    {
        internal int m_loops = 1;
        internal LoopType m_loopType = LoopType.Restart;
        internal bool m_relative;
        internal bool m_started;
        internal bool m_inSequence;
        private float m_elapsed;

        /// One cycle, or all loops (infinite for loops -1).
        public float Duration(bool includeLoops = true)
        {
            if (!includeLoops)
            {
                return CycleDuration;
            }
            return m_loops < 0 ? float.PositiveInfinity : CycleDuration * m_loops;
        }

        internal abstract float CycleDuration { get; }

        /// True once the object it animates has been destroyed.
        internal virtual bool TargetLost => false;

        /// Reads the start values; called when the tween first plays.
        internal abstract void Startup();

        /// Sets the values for a time within one cycle.
        internal abstract void Apply(float cycleTime);

        /// Plays dt more seconds; true when the last loop has ended.
        internal bool Advance(float dt)
        {
            m_elapsed += dt;
            return Goto(m_elapsed);
        }

        /// Sets the values for a time on the whole time line; true when that is its end.
        internal bool Goto(float time)
        {
            if (!m_started)
            {
                m_started = true;
                Startup();
            }
            float cycle = CycleDuration;
            float total = Duration();
            // Within a tenth of a millisecond of the end counts as the end, so float sums of frame times still finish.
            bool complete = time >= total - 1e-4f;
            int loop = 0;
            float t = cycle;
            if (complete)
            {
                loop = m_loops - 1;
            }
            else if (cycle > 0f)
            {
                loop = (int)(time / cycle);
                t = time - loop * cycle;
            }
            if (m_loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = cycle - t;
            }
            Apply(t);
            return complete;
        }

        /// DOTween's default ease, OutQuad.
        internal static float Ease(float t)
        {
            return t * (2f - t);
        }
    }
}
