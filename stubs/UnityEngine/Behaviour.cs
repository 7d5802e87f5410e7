// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_enableCalled;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    Lifecycle.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy;

        /// <summary>Stub hook: called where a MonoBehaviour would get OnEnable.</summary>
        protected internal virtual void OnStubEnable()
        {
        }

        /// <summary>Stub hook: called where a MonoBehaviour would get OnDisable.</summary>
        protected internal virtual void OnStubDisable()
        {
        }
    }
}
