using UnityEngine;

namespace CalviLix.Util
{
    /// <summary>
    /// Base of objects with a lifetime: Expire hands the object to a SimpleLifetimeWatcher once,
    /// until Reset starts a new life.
    /// </summary>
    public class LifeExistance : MonoBehaviour
    {
        private bool m_expired;

        public virtual void Reset()
        {
            m_expired = false;
        }

        public virtual void Expire()
        {
            if (m_expired) return;
            m_expired = true;
            new SimpleLifetimeWatcher().Expire(gameObject);
        }
    }
}
