/*
 * A UI button that keeps one of four states and raises a matching event each time its state
 * actually changes. Pointer enter, exit and click move it to selected, normal and clicked, but
 * only while it is not disabled. The interactable property switches between normal and disabled. A
 * change goes through onStateChanged, which stores the state and calls one method on
 * persistentEvents, whose holders other components fill with handlers. ClickHandler gives a helper
 * that adds and removes click handlers on that same holder.
 */
using CalviLix.Util;
using UnityEngine.EventSystems;

namespace VelmeLio.MainMenu
{
    public class SimpleButton : UIBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler
    {

        public enum ButtonState { normal = 0, selected, clicked, disabled };
        /// <summary>
        /// Starts at normal, the zero value, with no event raised for it.
        /// </summary>
        private ButtonState m_state;
        private SimpleButtonClickHandler m_handler;
        public Events persistentEvents = new Events();

        public ButtonState State {

            get {
                return m_state;
            }
            set {
                // Setting the current value again does nothing, so a second click while the button
                // is still clicked fires no click event until an exit or enter moves the state.
                if (m_state != value) {
                    onStateChanged(value);
                }
            }
        }

        /// <summary>
        /// Setting true from any state, including selected or clicked, moves the button to normal.
        /// </summary>
        public bool interactable {
            get {
                return m_state != ButtonState.disabled;
            }
            set {
                if (value) {
                    this.State = ButtonState.normal;
                } else {
                    this.State = ButtonState.disabled;
                }
            }
        }

        /// <summary>
        /// Made once on first read; every caller gets the same handler.
        /// </summary>
        public SimpleButtonClickHandler ClickHandler {
            get {
                if (m_handler == null) {
                    m_handler = new SimpleButtonClickHandler(this);
                }
                return m_handler;
            }
        }

        private void onStateChanged(ButtonState value) {
            log("State change: " + value);
            var previousState = m_state;
            if (value != m_state) {
                m_state = value;
            }

            switch (value) {
                case ButtonState.normal:
                    // Leaving disabled counts as enabling, not deselecting: disabled to normal
                    // fires only OnEnableEvent, while selected or clicked to normal fires only
                    // OnDeselectEvent.
                    if (previousState == ButtonState.disabled) {
                        persistentEvents.Enable();
                    } else {
                        persistentEvents.Deselect();
                    }

                    break;
                case ButtonState.clicked:
                    persistentEvents.Click();
                    break;
                case ButtonState.selected:
                    persistentEvents.Select();

                    break;
                case ButtonState.disabled:
                    persistentEvents.Disable();

                    break;
            }

        }

        private void log(string s) {
            ULog.Log(s, ULog.Verbose.Quiet, "SimpleButton");
        }
        #region UIBehaviour

        #endregion
        #region IEventHandlers
        /// <summary>
        /// Selection only logs; unlike pointer enter, it leaves the state alone.
        /// </summary>
        public void OnSelect(BaseEventData eventData) {
            // eventData is generic here
            if (interactable) {
                log("OnSelect");
            }
        }

        public void OnPointerClick(PointerEventData eventData) {
            if (interactable) {
                this.State = ButtonState.clicked;
            }
        }

        public void OnPointerEnter(PointerEventData eventData) {
            if (interactable) {
                this.State = ButtonState.selected;
            }
        }

        public void OnPointerExit(PointerEventData eventData) {
            if (interactable) {
                this.State = ButtonState.normal;
            }
        }
        #endregion

        /// <summary>
        /// Holders that subscribers fill; each method skips a holder that has been set to null.
        /// </summary>
        public class Events
        {
            // these event handlers occur everytime the state is changed
            public EventHolder OnDisableEvent = new EventHolder();
            public EventHolder OnEnableEvent = new EventHolder();
            public EventHolder OnSelectEvent = new EventHolder();
            public EventHolder OnDeselectEvent = new EventHolder();
            public EventHolder OnClickEvent = new EventHolder();

            internal void Enable() {
                if (OnEnableEvent == null) {
                    return;
                }

                OnEnableEvent.Invoke();
            }

            internal void Disable() {
                if (OnDisableEvent == null) {
                    return;
                }

                OnDisableEvent.Invoke();
            }

            internal void Select() {
                if (OnSelectEvent == null) {
                    return;
                }

                OnSelectEvent.Invoke();
            }

            internal void Deselect() {
                if (OnDeselectEvent == null) {
                    return;
                }

                OnDeselectEvent.Invoke();
            }

            internal void Click() {
                if (OnClickEvent == null) {
                    return;
                }

                OnClickEvent.Invoke();
            }
        }

    }
}
