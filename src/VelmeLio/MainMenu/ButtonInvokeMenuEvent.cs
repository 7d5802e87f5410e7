/*
 * Button that raises a configured event on its own EventKey when clicked. It can disable itself
 * after the click, and it becomes clickable again when EnableButtonEventId arrives.
 */
using System.Collections.Generic;
using CalviLix.Util;
using UnityEngine;
using UnityEngine.UI;

namespace VelmeLio.MainMenu
{
    public class ButtonInvokeMenuEvent : MenuEventReceiver
    {
        private SimpleButton m_button;

        public string InvokeEventName;
        public bool DisableOnClick;

        public string EnableButtonEventId = "event/enable";

        /// <summary>
        /// Calls base.Awake so the receiver is registered before the button is fetched.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            m_button = GetComponent<SimpleButton>();
        }

        /// <summary>
        /// Adding here and removing in OnDisable keeps exactly one click handler attached while
        /// enabled.
        /// </summary>
        void OnEnable()
        {
            m_button.persistentEvents.OnClickEvent.Add(onButtonClick);
        }

        void OnDisable()
        {
            m_button.persistentEvents.OnClickEvent.Remove(onButtonClick);
        }

        private void onButtonClick()
        {
            MenuEventHandler.InvokeEvent(EventKey, InvokeEventName);

            // The button stays disabled until the enable event is received on this EventKey.
            if (DisableOnClick)
            {
                m_button.interactable = false;
            }
        }

        protected override void OnEvent(string eventId)
        {
            ULog.Log("Receive event " + eventId, ULog.Verbose.Debug);

            if (eventId == EnableButtonEventId)
            {
                m_button.interactable = true;
            }
        }
    }
}
