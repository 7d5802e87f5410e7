// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject; forwards lookups to its object.

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awakened;

        public GameObject gameObject => m_gameObject;

        public Transform transform => m_gameObject?.transform;

        internal override string GetName() => m_gameObject != null ? m_gameObject.name : base.GetName();

        internal override void SetName(string value)
        {
            if (m_gameObject != null)
            {
                m_gameObject.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>(bool includeInactive = false) => m_gameObject.GetComponentInParent<T>(includeInactive);

        /// <summary>Stub hook: the component is awakened (added to, or first activated on, a live object).</summary>
        protected internal virtual void OnStubAwake()
        {
        }

        /// <summary>Stub hook: the awakened component is destroyed (itself or with its object).</summary>
        protected internal virtual void OnStubDestroy()
        {
        }
    }
}
