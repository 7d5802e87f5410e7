// Stand-in for UnityEngine.LayerMask (Unity engine): a bit mask of layers, and the project's layer names and numbers.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // Stub-only table of the project's layers: Unity's built-ins, then the layers src names, from 8 on.
        static readonly string[] s_layerNames = CreateLayerNames();

        [SerializeField]
        int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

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

        static string[] CreateLayerNames()
        {
            string[] names = new string[32];
            Array.Fill(names, string.Empty);
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[8] = "Floor";
            names[9] = "Obstacle";
            names[10] = "cursor";
            return names;
        }
    }
}
