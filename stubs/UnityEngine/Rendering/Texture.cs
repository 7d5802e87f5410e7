// Stand-in for UnityEngine.Texture (Unity engine): the sampling settings of an image (a blank placeholder when loaded by name).
namespace UnityEngine
{
    public enum FilterMode
    {
        Bilinear
    }

    public class Texture : Object
    {
        public FilterMode filterMode;
    }
}
