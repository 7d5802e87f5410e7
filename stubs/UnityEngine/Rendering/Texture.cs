// Stand-in for UnityEngine.Texture (Unity engine): size and sampling settings of an image (a blank placeholder when loaded by name).
namespace UnityEngine
{
    public enum FilterMode
    {
        Bilinear = 1
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public class Texture : Object
    {
        public virtual int width => 0;
        public virtual int height => 0;
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

        /// <summary>Counts the changes applied to the texture (Texture2D.Apply).</summary>
        public uint updateCount { get; protected set; }
    }
}
