// Stand-in for UnityEngine.BoxCollider2D (Unity engine): a rectangle given by offset and size in local space.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Bounds LocalBounds() => new Bounds(offset, size);
    }
}
