/* INTERFACE ILayoutActions
 * =======================================================================
 * Core functions for the System of Actions. An object
 * that performs an action needs these two functions
 *    Name -    a master reference to a user readable form of this
 *              action. Each element can have it's own display,
 *              then attach the action.
 *    
 *    Activate- The action itself. Every time this is called, the 
 *              same thing should happen. 
 */

namespace CalviLix.UI.Layout
{
    /// <summary>
    /// Activate may run on every push of any element it is assigned to, so each call must give the
    /// same result whatever ran before.
    /// </summary>
    public interface ILayoutAction
    {
        /// <summary>
        /// User Readable Name
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// The same action will always occur when this is called
        /// </summary>
        void Activate();
    }
}
