// Stand-in for UnityEngine.ParticleSystem (Unity engine): keeps its settings and plays for its duration (looping or not); emits nothing.
using System;

namespace UnityEngine
{
    public enum ParticleSystemShapeType
    {
        Cone,
        MeshRenderer,
        SkinnedMeshRenderer
    }

    public class ParticleSystem : Component
    {
        [SerializeField]
        bool m_loop = true;
        [SerializeField]
        float m_duration = 5f;
        [SerializeField]
        bool m_playOnAwake = true;
        [SerializeField]
        ParticleSystemShapeType m_shapeType = ParticleSystemShapeType.Cone;
        [SerializeField]
        MeshRenderer m_shapeMeshRenderer;
        [SerializeField]
        SkinnedMeshRenderer m_shapeSkinnedMeshRenderer;

        // Play state: not copied by Instantiate (a copy plays on awake by its own settings).
        [NonSerialized]
        bool m_subscribed;
        [NonSerialized]
        bool m_playing;
        [NonSerialized]
        float m_time;

        public bool isPlaying => m_playing;

        public MainModule main => new MainModule(this);

        public ShapeModule shape => new ShapeModule(this);

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps.isPlaying)
                {
                    ps.m_playing = true;
                    ps.m_time = 0f;
                }
                if (!ps.m_subscribed)
                {
                    Engine.OnFrameUpdate += ps.Advance;
                    ps.m_subscribed = true;
                }
            }
        }

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        void Halt()
        {
            m_playing = false;
            if (m_subscribed)
            {
                Engine.OnFrameUpdate -= Advance;
                m_subscribed = false;
            }
        }

        void Advance()
        {
            if (!this)
            {
                Halt();
                return;
            }
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            m_time += Time.deltaTime;
            // Since nothing is emitted, a non-looping system stops playing at its duration here;
            // in Unity isPlaying stays true until its last particles die.
            if (m_time >= m_duration)
            {
                if (m_loop && m_duration > 0f)
                {
                    m_time %= m_duration;
                }
                else
                {
                    m_time = m_duration;
                    Halt();
                }
            }
        }

        protected internal override void OnStubAwake()
        {
            base.OnStubAwake();
            if (m_playOnAwake)
            {
                Play(false);
            }
        }

        protected internal override void OnStubDestroy()
        {
            Halt();
            base.OnStubDestroy();
        }

        /// <summary>A handle on the system's main settings: what is set goes to the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem m_system;

            internal MainModule(ParticleSystem system)
            {
                m_system = system;
            }

            public bool loop
            {
                get => m_system.m_loop;
                set => m_system.m_loop = value;
            }
        }

        /// <summary>A handle on the system's emitter shape: what is set goes to the system.</summary>
        public struct ShapeModule
        {
            readonly ParticleSystem m_system;

            internal ShapeModule(ParticleSystem system)
            {
                m_system = system;
            }

            public ParticleSystemShapeType shapeType
            {
                get => m_system.m_shapeType;
                set => m_system.m_shapeType = value;
            }

            public MeshRenderer meshRenderer
            {
                get => m_system.m_shapeMeshRenderer;
                set => m_system.m_shapeMeshRenderer = value;
            }

            public SkinnedMeshRenderer skinnedMeshRenderer
            {
                get => m_system.m_shapeSkinnedMeshRenderer;
                set => m_system.m_shapeSkinnedMeshRenderer = value;
            }
        }
    }
}
