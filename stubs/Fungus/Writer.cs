// Stand-in for Fungus.Writer (Fungus): Write puts the whole text at once into the text component of its target object, then
// calls its completion; nothing is typed out, voiced or waited for.
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Fungus
{
    public class Writer : MonoBehaviour
    {
        [SerializeField]
        protected GameObject targetTextObject;

        /// The object whose text component shows the text; this object when none is set.
        public virtual GameObject TargetTextObject
        {
            get { return targetTextObject; }
            set { targetTextObject = value; }
        }

        /// The waiting and sound arguments are ignored.
        public virtual IEnumerator Write(string content, bool clear, bool waitForInput, bool stopAudio, bool waitForVO,
            AudioClip audioClip, Action onComplete)
        {
            GameObject target = targetTextObject != null ? targetTextObject : gameObject;
            TMP_Text text = target.GetComponent<TMP_Text>();
            text.text = clear ? content : text.text + content;
            onComplete?.Invoke();
            yield break;
        }

        /// The text is written at once, so there is nothing to stop.
        public virtual void Stop()
        {
        }
    }
}
