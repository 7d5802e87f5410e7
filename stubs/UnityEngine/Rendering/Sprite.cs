// Stand-in for UnityEngine.Sprite (Unity engine): an image cut from a texture; keeps its texture (a blank placeholder when loaded by name).
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>Nothing is drawn, so only the texture is kept.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture };
    }
}
