// Stand-in for UnityEngine.SpriteRenderer (Unity engine): keeps its sprite, colour and flips; draws nothing.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;

        public override Bounds bounds =>
            sprite != null ? Collider.WorldBounds(transform, sprite.bounds) : new Bounds(transform.position, Vector3.zero);
    }
}
