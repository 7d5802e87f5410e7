/*
 * Shows an icon as a TextMeshPro sprite tag. Setting Icon only marks the element dirty, and the
 * next Update rebuilds the label once through the overridable getTextObjectText, so several
 * changes within one frame cost a single rebuild.
 */
using UnityEngine;
using TMPro;

namespace VelmeLio.UINew
{
    public class IconUIElement : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI textObject;

        private bool m_update = false;
        private string m_icon = null;

        public virtual string Icon
        {
            get { return m_icon; }
            set
            {
                m_icon = value;
                setDirty();
            }
        }
        public virtual string GetIconTMPSpriteAssetString()
        {
            // Only a null icon gives the "?" placeholder. An empty name, as set by Clear, still
            // produces a sprite tag.
            if (m_icon == null)
                return "?";
            return "<sprite name=\"" + Icon + "\" tint=\"1\">";
        }

        internal void Clear()
        {
            Icon = string.Empty;
        }

        protected void setDirty()
        {
            m_update = true;
        }

        private void Update()
        {
            if (m_update)
                onUpdate();
        }

        protected virtual void onUpdate()
        {
            textObject.text = getTextObjectText();
            m_update = false;
        }

        protected virtual string getTextObjectText()
        {
            return GetIconTMPSpriteAssetString();
        }
    }
}
