/*
 * Pairs text with a color and renders it as one of two tag markups.
 */
using UnityEngine;

namespace VelmeLio.ExplorationGame
{
    /// <summary>
    /// For easily bringing together a color and a string
    /// </summary>
    public class ColorizedString
    {
        public Color Color;
        /// <summary>
        /// Computed once in the constructor, so assigning Color later leaves the markup unchanged;
        /// red gives "#FF0000", without alpha.
        /// </summary>
        private string m_htmlColor;
        public string String;

        public ColorizedString(string s, Color c)
        {
            String = s;
            Color = c;
            m_htmlColor = "#" + ColorUtility.ToHtmlStringRGB(Color);
        }

        public string ToColorRichText()
        {
            return $"<color={m_htmlColor}>{String}</color>";
        }

        public string ToFungusColorString()
        {
            return $"{{color={m_htmlColor}}}{String}{{/color}}";
        }

        public override string ToString()
        {
            return String;
        }
    }
}
