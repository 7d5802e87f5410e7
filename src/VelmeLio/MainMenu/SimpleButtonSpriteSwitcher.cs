/*
 * Sets targetImage's sprite to the one assigned for each state event that the sibling SimpleButton
 * raises.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelmeLio.MainMenu
{
    [RequireComponent( typeof( SimpleButton ))]
    public class SimpleButtonSpriteSwitcher : MonoBehaviour
    {

        public Image targetImage;
		public Sprite sprite;

		/// <summary>
		/// Shown on deselect, so it does not show on leaving disabled, where Enable is used
		/// instead.
		/// </summary>
		public Sprite Normal;
		public Sprite Selected;
		public Sprite Clicked;
        public Sprite Enable;
        public Sprite Disable;
        private SimpleButton m_button;

        #region monobehaviour
        private void Awake() {
            m_button = GetComponent<SimpleButton>();

            // Unity object checks are false for unassigned sprites, so an empty slot adds no
            // handler and the image keeps its current sprite on that event.
            if( Normal) {
                m_button.persistentEvents.OnDeselectEvent.Add( () => { changeSprite( Normal ); } );
            }
            if( Selected ) {
                m_button.persistentEvents.OnSelectEvent.Add( () => { changeSprite( Selected ); } );
            }

            if( Clicked ) {
                m_button.persistentEvents.OnClickEvent.Add( () => { changeSprite( Clicked ); } );
            }
            if( Enable ) {
                m_button.persistentEvents.OnEnableEvent.Add( () => { changeSprite( Enable ); } );
            }
            if( Disable ) {
                m_button.persistentEvents.OnDisableEvent.Add( () => { changeSprite( Disable ); } );
            }
        }
        #endregion

        private void changeSprite(Sprite sprite) {
            targetImage.sprite = sprite;
        }

    }

}
