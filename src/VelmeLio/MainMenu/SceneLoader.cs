/*
 * Maps event paths to scenes and switches the main scene when a matching event arrives.
 */
using VelmeLio.MainMenu;
using UnityEngine;

namespace VelmeLio.MainMenu
{
    public class SceneLoader : MenuEventReceiver
    {
        [System.Serializable]
        public class SceneLoadEvent
        {
            public string sceneName;
            public string eventPath;
        }

        public SceneLoadEvent[] events;

        protected override void OnEvent(string eventPath)
        {
            foreach (var e in events)
            {
                // Matching ignores case and surrounding whitespace; only the first matching entry
                // is used.
                if (e.eventPath.Trim().ToLower().Equals(eventPath.Trim().ToLower()))
                {
                    // Resets the event handler before the scene switch.
                    MenuEventHandler.Reset();

                    Game.Instance.SetMainScene(e.sceneName);
                    break;
                }
            }

        }
    }
}
