/*
 * Quits the application when QuitEvent arrives on this receiver's EventKey.
 */
using CalviLix.Util;
using UnityEngine;

namespace VelmeLio.MainMenu
{
    public class QuitEventHandler : MenuEventReceiver
    {
        public string QuitEvent = "Events/Quit";

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void OnEvent(string eventId)
        {
            if (eventId == QuitEvent)
                Application.Quit();
        }
    }
}
