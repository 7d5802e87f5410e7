// Stand-in for UnityEngine.SpriteRenderer (Unity engine): keeps its sprite; draws nothing.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }
}
