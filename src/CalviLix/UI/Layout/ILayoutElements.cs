/* INTERFACE ILayoutElements
 * =============================================================
 * Definition of the core functions of a Layout Element. NOTE: these are not MonoBehaviours!
 * 
 * The minimal requirement is to Assign() an actions's Activate()
 * to a button push of an element.
 * 
 * Index: int - A convenience index field. Will use this to sort
 * the list (if in a layout group)
 * 
 * This can be used in a MenuItem prefab, and program it to change the
 * Text to Action.Name, and apply the assignment via a push.
 */

using UnityEngine;

namespace CalviLix.UI.Layout
{
    public interface ILayoutElement
    {
        /// <summary>
        /// Sort key for ordering elements within a layout group.
        /// </summary>
        int Index { get; set; }
        /// <summary>
        /// Binds the element's push to a.Activate; the displayed text is expected to come from
        /// a.Name.
        /// </summary>
        void Assign(ILayoutAction a);
    }
}
