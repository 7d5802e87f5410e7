/*
 * Declares one method, Expire, through which an implementer receives a Unity GameObject.
 */
using UnityEngine;

namespace CalviLix.Util
{
    public interface ILifetimeWatcher
    {
        void Expire(GameObject gObject);
    }
}
