/*
 * Adds a text value shown before the icon sprite, separated by a space, and reuses the base
 * element's dirty-flag refresh.
 */
using UnityEngine;
using TMPro;

namespace VelmeLio.UINew
{
    public class ValueIconUIElement : IconUIElement
    {
        private string m_text = string.Empty;
        public string Value
        {
            get { return m_text; }
            set
            {
                m_text = value;
                setDirty();
            }
        }

        protected override string getTextObjectText()
        {
            return (m_text != null ? m_text : string.Empty) + " " + base.getTextObjectText();
        }

        /// <summary>
        /// This hides the base Clear rather than overriding it, so the version that runs depends on
        /// the reference type.
        /// </summary>
        internal new void Clear()
        {
            base.Clear();
            m_text = string.Empty;
        }
    }
}
