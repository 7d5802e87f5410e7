// Stand-in for Unity's yield instructions (Unity engine): YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForSecondsRealtime, CustomYieldInstruction.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>Waits for scaled game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    /// <summary>Resumes at the end of the current frame.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A wait checked once a frame, after Update, until keepWaiting is false.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    /// <summary>Waits for unscaled time, counted from the first check.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_until = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0)
                {
                    m_until = Engine.s_realtime + waitTime;
                }
                if (Engine.s_realtime + Engine.Epsilon < m_until)
                {
                    return true;
                }
                m_until = -1;
                return false;
            }
        }
    }
}
