// Stand-in for UnityEngine.Collider (Unity engine): a 3D collider known to Physics queries by its world-space bounds.
namespace UnityEngine
{
    public class Collider : ColliderBase
    {
        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds => WorldBounds();

        internal override Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.zero);
    }
}
