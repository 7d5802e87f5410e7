// Stand-in for UnityEngine.UI.Selectable (Unity UI): the interactable flag, combined with the parents' CanvasGroups.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, ISelectHandler
    {
        public bool interactable { get; set; } = true;

        /// Interactable, and no CanvasGroup on this object or a parent turns interaction off.
        public virtual bool IsInteractable()
        {
            if (!interactable)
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
