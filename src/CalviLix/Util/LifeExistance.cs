using System.Collections.Generic;
using UnityEngine;

namespace CalviLix.Util
{
    /// <summary>
    /// Base of objects with a lifetime: Expire tells the registered watchers once, until Reset
    /// starts a new life. With no watcher registered, a SimpleLifetimeWatcher handles it.
    /// </summary>
    public class LifeExistance : MonoBehaviour
    {
        private readonly List<ILifetimeWatcher> m_watchers = new List<ILifetimeWatcher>();
        private bool m_expired;

        public void AddWatcher(ILifetimeWatcher watcher)
        {
            if (watcher != null && !m_watchers.Contains(watcher))
            {
                m_watchers.Add(watcher);
            }
        }

        public virtual void Reset()
        {
            m_expired = false;
        }

        public virtual void Expire()
        {
            if (m_expired) return;
            m_expired = true;

            if (m_watchers.Count == 0)
            {
                new SimpleLifetimeWatcher().Expire(gameObject);
                return;
            }
            foreach (ILifetimeWatcher watcher in m_watchers)
            {
                watcher.Expire(gameObject);
            }
        }
    }
}
