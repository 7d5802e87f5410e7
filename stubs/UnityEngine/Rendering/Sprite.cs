// Stand-in for UnityEngine.Sprite (Unity engine): a rectangle of a texture with a pivot and scale (a blank placeholder when loaded by name).
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>The pivot in pixels from the rect's bottom left.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        /// <summary>The sprite's box in world units around its pivot.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = rect.size / pixelsPerUnit;
                Vector2 center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
                return new Bounds(center, size);
            }
        }

        /// <summary>pivot is relative to the rect: (0.5, 0.5) is its centre.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot * rect.size, pixelsPerUnit = pixelsPerUnit };
    }
}
