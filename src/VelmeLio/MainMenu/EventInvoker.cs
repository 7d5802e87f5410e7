/*
 * Raises one configured event on the given key during Start.
 */
using CalviLix.Util;
using UnityEngine;

namespace VelmeLio.MainMenu
{
    public class EventInvoker : MonoBehaviour
    {
        public string Key = "MENU";
        public string InvokeOnStart = "Event/Action";

        void Start()
        {
            MenuEventHandler.InvokeEvent(Key, InvokeOnStart);
        }
    }
}
