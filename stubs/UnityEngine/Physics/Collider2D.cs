// Stand-in for UnityEngine.Collider2D (Unity engine): a 2D collider known to Physics2D queries by its world-space bounds in x/y.
namespace UnityEngine
{
    public class Collider2D : ColliderBase
    {
        public Vector2 offset = Vector2.zero;

        /// <summary>The world-space box around the collider (flat in z, at the object's depth).</summary>
        public Bounds bounds
        {
            get
            {
                Bounds world = WorldBounds();
                Vector3 center = world.center, size = world.size;
                return new Bounds(new Vector3(center.x, center.y, transform.position.z), new Vector3(size.x, size.y, 0f));
            }
        }

        internal override Bounds LocalBounds() => new Bounds(offset, Vector3.zero);
    }
}
