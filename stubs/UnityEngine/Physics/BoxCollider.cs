// Stand-in for UnityEngine.BoxCollider (Unity engine): a box given by center and size in local space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBounds() => new Bounds(center, size);
    }
}
