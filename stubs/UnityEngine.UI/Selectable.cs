// Stand-in for UnityEngine.UI.Selectable (Unity UI): the interactable flag, combined with the parents' CanvasGroups.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, ISelectHandler
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// Interactable, and no CanvasGroup on this object or a parent turns interaction off.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }
    }
}
