/*
 * Plays clip when the sibling SimpleButton raises the event picked by state, through SoundPlayer
 * with Skip priority.
 */
using UnityEngine;

namespace VelmeLio.MainMenu
{
    [RequireComponent(typeof(SimpleButton))]
    public class SimpleButtonPlaySound : MonoBehaviour
    {

        public SimpleButton.ButtonState state;
        public AudioClip clip;

        private SimpleButton m_button;

        #region monobehaviour
        private void Awake() {
            m_button = GetComponent<SimpleButton>();
            // state is read once, in Awake; changing it later adds no new handler.
            switch( state ) {
                case SimpleButton.ButtonState.clicked:
                m_button.persistentEvents.OnClickEvent.Add( onEventTriggered );
                break;
                case SimpleButton.ButtonState.disabled:
                m_button.persistentEvents.OnDisableEvent.Add( onEventTriggered );
                break;
                // normal maps to OnDeselectEvent, so a button returning to normal from disabled,
                // which raises OnEnableEvent instead, plays nothing.
                case SimpleButton.ButtonState.normal:
                m_button.persistentEvents.OnDeselectEvent.Add( onEventTriggered );
                break;
                case SimpleButton.ButtonState.selected:
                m_button.persistentEvents.OnSelectEvent.Add( onEventTriggered );
                break;
            }
        }
        #endregion

        private void onEventTriggered() {
            SoundPlayer.Instance.PlayClip(clip, 0f, SoundPlayer.Priority.Skip);
        }
    }
}
