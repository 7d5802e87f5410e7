/*
 * Moves the sibling TransformState one step on when a menu event whose id is listed in events
 * arrives. The loop stops at the first match, so a repeated id still gives only one step.
 */
using UnityEngine;

namespace VelmeLio.MainMenu
{
    [RequireComponent( typeof( TransformState ) )]
    public class TransformStateMenuEvent : MenuEventReceiver
    {
        public string[] events;

        private TransformState m_transformState;

        #region monobehaviour
        protected override void Awake() {
            base.Awake();
            m_transformState = GetComponent<TransformState>();

        }

        #endregion
        protected override void OnEvent(string eventId) {
            foreach( string st in events) {
                if( st == eventId) {
                    m_transformState.NextState();

                    break;
                }
            }
        }

    }
}
