// Stand-in for UnityEngine.UI.Graphic (Unity UI): the base of UI visuals (Image, TMP text); keeps its colour.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        protected Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
