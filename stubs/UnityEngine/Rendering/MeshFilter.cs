// Stand-in for UnityEngine.MeshFilter (Unity engine): holds the mesh of its object.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get => sharedMesh;
            set => sharedMesh = value;
        }
    }
}
