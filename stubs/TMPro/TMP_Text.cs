// Stand-in for TMPro.TMP_Text (TextMeshPro): keeps its text and colour (colour from Graphic); nothing is rendered.
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        private static readonly Regex s_tags = new Regex("<[^<>]*>");

        [UnityEngine.SerializeField]
        protected string m_text = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        /// The text without its rich-text tags (<color=...>, <sprite=...>, <b>...).
        public string GetParsedText()
        {
            return s_tags.Replace(m_text ?? string.Empty, string.Empty);
        }
    }
}
