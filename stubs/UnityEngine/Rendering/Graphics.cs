// Stand-in for UnityEngine.Graphics (Unity engine): draw calls, which draw nothing headless.
using System;

namespace UnityEngine
{
    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer)
        {
            if (mesh == null)
            {
                throw new ArgumentNullException(nameof(mesh));
            }
        }
    }
}
