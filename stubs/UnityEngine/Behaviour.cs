// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        internal bool m_enableCalled;
        bool m_ticking;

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

        /// <summary>Stub-only: from now until the component is destroyed, OnStubFrame runs each frame (on Engine.OnFrameUpdate)
        /// while it is active and enabled; for the stand-ins that play on their own (Animator, AudioSource).</summary>
        internal void RunEachFrame()
        {
            if (!m_ticking)
            {
                Engine.OnFrameUpdate += Tick;
                m_ticking = true;
            }
        }

        /// <summary>Stub hook: one frame of a stand-in that called RunEachFrame.</summary>
        internal virtual void OnStubFrame()
        {
        }

        void Tick()
        {
            if (!this)
            {
                Engine.OnFrameUpdate -= Tick;
            }
            else if (isActiveAndEnabled)
            {
                OnStubFrame();
            }
        }
    }
}
