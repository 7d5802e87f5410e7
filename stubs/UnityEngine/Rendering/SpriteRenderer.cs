// Stand-in for UnityEngine.SpriteRenderer (Unity engine): keeps its sprite; draws nothing.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        public override Bounds bounds =>
            sprite != null ? Collider.WorldBounds(transform, sprite.bounds) : new Bounds(transform.position, Vector3.zero);
    }
}
