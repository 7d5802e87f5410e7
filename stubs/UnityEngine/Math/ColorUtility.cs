// Stand-in for UnityEngine.ColorUtility (Unity engine): colours as hex strings.
namespace UnityEngine
{
    public static class ColorUtility
    {
        /// <summary>"RRGGBB" in upper-case hex, e.g. Color.red gives "FF0000".</summary>
        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return $"{c.r:X2}{c.g:X2}{c.b:X2}";
        }

        /// <summary>"RRGGBBAA" in upper-case hex.</summary>
        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return $"{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}";
        }
    }
}
