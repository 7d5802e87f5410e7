// Stand-in for Fungus.Writer (Fungus): Write puts the whole text at once (Fungus colour and style tags turned into rich
// text) into the text component of its target object, then calls its completion; nothing is typed out or voiced.
using System;
using System.Collections;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

namespace Fungus
{
    public class Writer : MonoBehaviour
    {
        private static readonly Regex s_styleTags = new Regex(@"\{(/?)(b|i|color|size)(=[^{}]*)?\}");

        [SerializeField]
        protected GameObject targetTextObject;

        private bool m_stop;

        /// The object whose text component shows the text; this object when none is set.
        public virtual GameObject TargetTextObject
        {
            get { return targetTextObject; }
            set { targetTextObject = value; }
        }

        /// With waitForInput the completion waits for a left click (or Stop); sound arguments are ignored.
        public virtual IEnumerator Write(string content, bool clear, bool waitForInput, bool stopAudio, bool waitForVO,
            AudioClip audioClip, Action onComplete)
        {
            m_stop = false;
            GameObject target = targetTextObject != null ? targetTextObject : gameObject;
            TMP_Text text = target.GetComponent<TMP_Text>();
            string rich = s_styleTags.Replace(content ?? string.Empty, "<$1$2$3>");
            if (text == null)
            {
                Debug.LogWarning("Writer: no text component on " + target.name);
            }
            else
            {
                text.text = clear ? rich : text.text + rich;
            }
            while (waitForInput && !m_stop && !Input.GetMouseButtonDown(0))
            {
                yield return null;
            }
            onComplete?.Invoke();
        }

        /// Ends a wait for input.
        public virtual void Stop()
        {
            m_stop = true;
        }
    }
}
