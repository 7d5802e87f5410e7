/*
 * Pairs any object with a colour and renders it as Unity rich text: an object that prints "Hi",
 * paired with opaque red, gives <color=#FF0000FF>Hi</color>. Subclasses can override Color and
 * ObjectString to change either part.
 */
using UnityEngine;

namespace CalviLix {
    public class ObjectColorWrapper {
        private Color m_color;
        private object m_object;

        public ObjectColorWrapper(object obj, Color color) {
            m_color = color;
            m_object = obj;
        }

        public object Object { 
            get { return m_object; }
            set { 
                m_object = value; 
            }
        }
        public virtual Color Color {
            get { return m_color; }
            set { m_color = value; }
        }
        public virtual string ObjectString() {
            return Object.ToString();
        }

        public override string ToString() {
            // A null object yields an empty string rather than an empty colour tag.
            if(Object != null) {
                string color = "#"+ColorUtility.ToHtmlStringRGBA(Color);
                return "<color=" +color+">"+ObjectString()+"</color>";
            }
            return string.Empty;
        }
    }

    
}
