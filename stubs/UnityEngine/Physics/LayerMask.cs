// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers, and the project's layer names and numbers.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // Stub-only: the layers src names, by number; layer 0, where every object starts, has no name here.
        static readonly string[] s_layerNames = { string.Empty, "Floor", "Obstacle", "cursor" };

        [SerializeField]
        int m_bits;

        public static implicit operator int(LayerMask mask) => mask.m_bits;

        public static implicit operator LayerMask(int mask) => new LayerMask { m_bits = mask };

        /// <summary>The layer's number, or -1 for a name that is not in the table.</summary>
        public static int NameToLayer(string layerName) =>
            string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_layerNames, layerName);

        /// <summary>The mask of the named layers; unknown names are left out.</summary>
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
