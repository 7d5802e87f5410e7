/*
 * Base for components that react to events under a key: it registers OnEvent for EventKey in Awake
 * and unregisters it in OnDestroy.
 */
using UnityEngine;
using CalviLix.Util;

namespace VelmeLio.MainMenu
{
    public abstract class MenuEventReceiver : MonoBehaviour
    {
        public string EventKey;

        protected abstract void OnEvent(string eventId);

        /// <summary>
        /// Subclasses that override Awake must call base.Awake or they receive no events. EventKey
        /// is read only here, so changing it later does not re-register.
        /// </summary>
        protected virtual void Awake()
        {
            ULog.Log(GetType().Name, ULog.Verbose.Normal, "MenuEventReceiver");
            MenuEventHandler.RegisterListener(EventKey, OnEvent);
        }

        void OnDestroy()
        {
            MenuEventHandler.UnregisterListener(EventKey, OnEvent);
        }
    }
}
