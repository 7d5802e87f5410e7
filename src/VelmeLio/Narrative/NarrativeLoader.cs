/*
 * Opens a fullscreen narrative encounter for its data after an optional delay. It starts either on
 * Start when runOnStart is set, or when a menu event matching eventId arrives.
 */
using System.Collections;
using VelmeLio.MainMenu;
using VelmeLio.Narrative;
using VelmeLio.Scripts;
using UnityEngine;

namespace VelmeLio.Narrative { 
    public class NarrativeLoader : MenuEventReceiver {


        public string eventId;

        public NarrativeData data;
        public bool runOnStart = false;
        public float delay = 1f;

        // Start is called before the first frame update
        void Start() {
            if (runOnStart) {
                StartCoroutine(loadNarrative(data,delay));
            }
        }

        IEnumerator loadNarrative(NarrativeData data, float delay) {
            // A delay of zero or less starts the encounter in the same frame the coroutine begins.
            if (delay > 0f) {
                yield return new WaitForSeconds(delay);
            }

            NarrativeManager.instance_.LoadEncounter(data, null, true);

        }

        protected override void OnEvent(string eventId) {
            if (this.eventId == eventId) {
                StartCoroutine(loadNarrative(data, delay));
            }
        }

    }
}
