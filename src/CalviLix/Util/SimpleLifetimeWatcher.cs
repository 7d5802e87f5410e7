/*
 * Expires a game object by deactivating it at once and destroying it thirty seconds later.
 */
using CalviLix.Util;
using UnityEngine;

namespace CalviLix.Util
{
    /// <summary>
    /// A very basic / simple lifetime watcher.
    /// </summary>
    public class SimpleLifetimeWatcher : ILifetimeWatcher
    {
        public SimpleLifetimeWatcher()
        {
            
        }

        public void Expire(GameObject gObject)
        {
            gObject.SetActive(false);
            MonoBehaviour.Destroy(gObject, 30f);
        }
    }
}
