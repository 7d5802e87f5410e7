/*
 * Runs a callback later through a coroutine on the persistent singleton object.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalviLix.Util
{
    class UnityWait : Singleton<UnityWait>
    {
        public static void Wait(Action onDone, float time = 0f)
        {
            Instance.StartCoroutine(Instance.cr_wait(onDone, time));
        }

        /// <summary>
        /// A time of zero or less waits one frame; otherwise it waits that many seconds of scaled
        /// time.
        /// </summary>
        IEnumerator cr_wait(Action callback, float time = 0f)
        {
            if (time <= 0f) yield return null;
            else yield return new WaitForSeconds(time);

            callback();
        }

    }
}
