// Stand-in for Fungus.FungusManager (Fungus): the lazily made singleton (kept across scenes) holding the CameraManager
// and EventDispatcher.
using UnityEngine;

namespace Fungus
{
    public sealed class FungusManager : MonoBehaviour
    {
        private static FungusManager s_instance;

        static FungusManager()
        {
            // Engine.OnReset clears the cached instance, so the next Instance call finds or makes
            // a manager again; Fungus itself has no such reset.
            Engine.OnReset += () => s_instance = null;
        }

        public CameraManager CameraManager { get; private set; }

        public EventDispatcher EventDispatcher { get; private set; }

        public static FungusManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<FungusManager>();
                }
                if (s_instance == null)
                {
                    var go = new GameObject("FungusManager");
                    DontDestroyOnLoad(go);
                    s_instance = go.AddComponent<FungusManager>();
                }
                s_instance.FindParts();
                return s_instance;
            }
        }

        private void FindParts()
        {
            if (CameraManager == null)
            {
                CameraManager = GetComponent<CameraManager>();
                if (CameraManager == null)
                {
                    CameraManager = gameObject.AddComponent<CameraManager>();
                }
            }
            if (EventDispatcher == null)
            {
                EventDispatcher = GetComponent<EventDispatcher>();
                if (EventDispatcher == null)
                {
                    EventDispatcher = gameObject.AddComponent<EventDispatcher>();
                }
            }
        }
    }
}
