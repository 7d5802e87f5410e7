// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base class with coroutines and Invoke; messages are found by reflection.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;
        internal readonly Messages m_messages;

        public MonoBehaviour()
        {
            m_messages = Messages.For(GetType());
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (m_gameObject == null || !m_gameObject.activeInHierarchy || m_destroyed)
            {
                Debug.LogError("No coroutine on " + name + ": it is inactive or destroyed");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time);
    }
}
