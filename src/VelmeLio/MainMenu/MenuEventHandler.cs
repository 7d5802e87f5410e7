/*
 * Routes menu events by string key: each listener registered under a key is called with every
 * event id invoked on it. The state is one static dictionary shared by all callers, so
 * registrations last until unregistered or Reset.
 */
using System;
using System.Collections.Generic;
using CalviLix.Util;

namespace VelmeLio.MainMenu
{
    /// <summary>
    /// Menu events by key: listeners registered under a key get every event id invoked on it.
    /// </summary>
    public static class MenuEventHandler
    {
        private static readonly Dictionary<string, List<Action<string>>> m_listeners = new Dictionary<string, List<Action<string>>>();

        public static void RegisterListener(string key, Action<string> listener)
        {
            if (listener == null) return;
            List<Action<string>> list;
            // A null key is stored as the empty string, so null and "" share listeners, here and
            // in the other methods.
            if (!m_listeners.TryGetValue(key ?? string.Empty, out list))
            {
                list = new List<Action<string>>();
                m_listeners.Add(key ?? string.Empty, list);
            }
            // Duplicates are kept: a listener added twice is called twice, and one Unregister
            // removes one copy.
            list.Add(listener);
        }

        public static void UnregisterListener(string key, Action<string> listener)
        {
            List<Action<string>> list;
            if (m_listeners.TryGetValue(key ?? string.Empty, out list)) list.Remove(listener);
        }

        /// <summary>
        /// Dispatches over a copy; a listener dropped meanwhile (Reset, Unregister) is not called, nor
        /// one whose object was destroyed.
        /// </summary>
        public static void InvokeEvent(string key, string eventId)
        {
            List<Action<string>> list;
            if (!m_listeners.TryGetValue(key ?? string.Empty, out list))
            {
                ULog.Log("No listener for " + key + ": " + eventId, ULog.Verbose.Debug, "MenuEventHandler");
                return;
            }
            foreach (var listener in list.ToArray())
            {
                // Skips listeners removed from the live list by earlier listeners in this
                // dispatch.
                if (!list.Contains(listener)) continue;
                if (listener.Target is UnityEngine.Object owner && owner == null)
                {
                    list.Remove(listener);
                    continue;
                }
                listener(eventId);
            }
        }

        public static void Reset()
        {
            foreach (var list in m_listeners.Values)
            {
                // Emptying the lists first means a dispatch already running on one of them calls
                // no more listeners.
                list.Clear();
            }
            m_listeners.Clear();
        }
    }
}
