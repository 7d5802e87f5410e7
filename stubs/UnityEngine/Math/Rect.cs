// Stand-in for UnityEngine.Rect (Unity engine): a 2D rectangle from a position (its minimum corner) and a size.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            position = new Vector2(x, y);
            size = new Vector2(width, height);
        }

        public Vector2 position { get; }
        public Vector2 size { get; }
    }
}
