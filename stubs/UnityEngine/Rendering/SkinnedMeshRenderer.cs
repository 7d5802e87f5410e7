// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity engine): a Renderer of its own (unanimated) mesh.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;

        public override Bounds bounds =>
            sharedMesh != null ? Collider.WorldBounds(transform, sharedMesh.bounds) : new Bounds(transform.position, Vector3.zero);
    }
}
