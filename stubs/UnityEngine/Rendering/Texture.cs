// Stand-in for UnityEngine.Texture (Unity engine): the sampling settings of an image (a blank placeholder when loaded by name).
namespace UnityEngine
{
    public enum FilterMode
    {
        Bilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Texture : Object
    {
        public FilterMode filterMode;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }
}
