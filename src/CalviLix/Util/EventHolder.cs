using System;
using CalviLix.Util;

namespace CalviLix.Util
{
    /// <summary>
    /// A simple class that gernerates a basic event object with
    /// convenience methods for adding, removing, clearing and
    /// invoking the callbacks
    /// </summary>
    public class EventHolder
    {
        private event Action m_event;

        public void Add(Action action)
        {
            // The same callback added twice runs twice.
            m_event += action;
        }

        public void Remove(Action action)
        {
            // Removing a callback that was never added does nothing. With duplicates, the last
            // added copy is removed.
            m_event -= action;
        }

        public void Clear()
        {
            m_event = null;
        }

        public void Invoke()
        {
            // Invoking with no callbacks does nothing.
            if (m_event == null) return;
            m_event();
        }
    }

    /// <summary>
    /// A simple class that gernerates a basic event object with
    /// convenience methods for adding, removing, clearing and
    /// invoking the callbacks.
    /// 
    /// An EventHolder ONLY accepts callbacks with the signature
    /// void(T arg)
    /// </summary>
    public class EventHolder<T>
    {
        private event Action<T> m_event;

        public void Add(Action<T> action)
        {
            m_event += action;
        }

        public void Remove(Action<T> action)
        {
            m_event -= action;
        }

        public void Clear()
        {
            m_event = null;
        }

        public void Invoke(T obj)
        {
            // Same as the non-generic form: does nothing with no callbacks, and runs callbacks in
            // the order added.
            if (m_event == null) return;
            m_event(obj);
        }    
    }
}
