// Stand-in for UnityEngine.MeshCollider (Unity engine): collides by the box around its mesh (the MeshFilter's when none is set).
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        protected internal override void OnStubAwake()
        {
            if (sharedMesh == null)
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                sharedMesh = filter != null ? filter.sharedMesh : null;
            }
            base.OnStubAwake();
        }

        /// <summary>The mesh's vertex box, or a unit box (scaled by the object) without vertices.</summary>
        internal override Bounds LocalBounds() =>
            sharedMesh != null && sharedMesh.vertexCount > 0 ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
    }
}
