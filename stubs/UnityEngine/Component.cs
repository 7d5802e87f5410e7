// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject; forwards lookups to its object.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awakened;

        public GameObject gameObject => m_gameObject;

        public Transform transform => m_gameObject?.transform;

        public string tag
        {
            get => m_gameObject.tag;
            set => m_gameObject.tag = value;
        }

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

        public bool CompareTag(string tag) => m_gameObject.CompareTag(tag);

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);

        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>(bool includeInactive = false) => m_gameObject.GetComponentInParent<T>(includeInactive);

        public void SendMessage(string methodName) => m_gameObject.SendMessage(methodName);

        public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            m_gameObject.SendMessage(methodName, value, options);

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
