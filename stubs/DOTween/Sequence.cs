// Stand-in for DG.Tweening.Sequence (DOTween): tweens placed on one time line (appended, joined or inserted) and
// played together; a tween in a sequence reads its start values when the sequence first reaches it.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween)> m_items = new List<(float at, Tween tween)>();
        private float m_duration;
        private float m_lastAt;

        internal Sequence()
        {
        }

        internal override float CycleDuration => m_duration;

        internal override bool TargetLost => m_items.Exists(item => item.tween.TargetLost);

        /// At the end of the sequence.
        public Sequence Append(Tween t)
        {
            return Insert(m_duration, t);
        }

        /// At the same time as the tween added last.
        public Sequence Join(Tween t)
        {
            return Insert(m_lastAt, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.m_inSequence = true;
            m_items.Add((atPosition, t));
            m_lastAt = atPosition;
            m_duration = System.Math.Max(m_duration, atPosition + t.Duration());
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float cycleTime)
        {
            foreach (var (at, tween) in m_items)
            {
                float local = cycleTime - at;
                if (local < 0f && !tween.m_started)
                {
                    continue;
                }
                tween.Goto(System.Math.Clamp(local, 0f, tween.Duration()));
            }
        }
    }
}
