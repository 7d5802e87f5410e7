// Stand-in for UnityEngine.Graphics (Unity engine): draw calls, which draw nothing headless.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer)
        {
        }
    }
}
