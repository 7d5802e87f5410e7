// Stand-in for UnityEngine.Texture (Unity engine): the sampling settings of an image (a blank placeholder when loaded by name).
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
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }
}
