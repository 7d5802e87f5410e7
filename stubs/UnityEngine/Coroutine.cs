// Stand-in for UnityEngine.Coroutine (Unity engine): a running coroutine; the scheduler keeps its state here.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_owner;

        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal object m_wait;
        internal int m_waitFrame;
        internal double m_waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }
    }
}
