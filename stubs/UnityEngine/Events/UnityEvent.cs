// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0> (Unity engine): runtime listeners, invoked in the order added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> m_calls;

        private List<UnityAction> Calls => m_calls ??= new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Calls.Remove(call);
        }

        public void Invoke()
        {
            // A copy, so listeners may add or remove listeners while being called.
            foreach (var call in Calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0>
    {
        private List<UnityAction<T0>> m_calls;

        private List<UnityAction<T0>> Calls => m_calls ??= new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
