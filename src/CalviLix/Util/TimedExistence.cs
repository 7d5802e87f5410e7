using UnityEngine;

namespace CalviLix.Util
{
    /// <summary>
    /// When attached to a GameObject this class will, after a specified amount
    /// of time, alert registered watchers that the lifetime has ended.
    /// </summary>
    public class TimedExistence : LifeExistance
    {
        [SerializeField]
        private float m_lifeTime = 10f;
        private float m_timeElapsed;

        /// <summary>
        /// Returns the remaining life-time. Setting it updates the life-time
        /// to the given value and resets the timer.
        /// </summary>
        public float LifeTime
        {
            // Goes negative once the elapsed time passes the lifetime.
            get { return m_lifeTime - Elapsed; }
            set
            {
                m_lifeTime = value;
                // Reset also runs the base reset.
                Reset();
            }
        }

        /// <summary>
        /// Returns the amount of time this existance has been active
        /// </summary>
        public float Elapsed
        {
            get { return m_timeElapsed; }
        }

        public override void Reset()
        {
            base.Reset();
            m_timeElapsed = 0f;
        }

        void Start()
        {
            m_timeElapsed = 0f;
        }

        protected virtual void Update()
        {
            // Time.deltaTime follows Time.timeScale, so the timer stops when timeScale is 0.
            m_timeElapsed += Time.deltaTime;

            // Strictly greater than. This class does not reset the timer after Expire, so the
            // check keeps running each frame.
            if (Elapsed > m_lifeTime)
            {
                Expire();
            }
        }
    }
}
