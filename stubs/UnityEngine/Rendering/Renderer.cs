// Stand-in for UnityEngine.Renderer (Unity engine): keeps its materials and settings; draws nothing.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;

        [SerializeField]
        Material[] m_Materials = new Material[0];

        // True once `material` has given this renderer its own copy (or a material was assigned through it); not copied by Instantiate.
        [NonSerialized]
        bool m_ownsMaterial;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
                m_ownsMaterial = false;
            }
        }

        /// <summary>This renderer's own material: the first read copies the shared one, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!m_ownsMaterial)
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    m_ownsMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                m_ownsMaterial = true;
            }
        }
    }
}
