/*
 * Sets up the main menu scene by adding the fade UI and the audio scene, then fades the screen in.
 */
using CalviLix.Util;
using VelmeLio.Scripts;
using UnityEngine;

namespace VelmeLio.MainMenu
{
    public class MainMenuInit : MonoBehaviour
    {
        /// <summary>
        /// Static, so its value carries across scene loads. When it is false, setup is deferred to
        /// the scene-loaded callback.
        /// </summary>
        private static bool firstStart = true;

        private bool m_init;

        void Awake()
        {
            ULog.Log("Awake", ULog.Verbose.Debug, "MainMenuInit");

            if (firstStart)
            {
                Game.Instance.AddUI("ui_fade");
                Game.Instance.AddScene("audio");
            } else
            {
                Game.Instance.OnSceneLoaded(init);
            }
        }

        private void init()
        {
            ULog.Log("init!", ULog.Verbose.Debug, "MainMenuInit");
            // Marks setup done so Start does not run it again after the scene-loaded callback has
            // fired.
            m_init = true;
            Game.Instance.AddUI("ui_fade");
            Game.Instance.AddScene("audio");

            Game.Instance.CleanUIScenes();
        }

        void Start()
        {
            ULog.Log("Start", ULog.Verbose.Debug, "MainMenuInit");

            if (!m_init)
            {
                init();
            }

            // Fades in over half a second once setup has been requested.
            ScreenFade.FadeToVisible(0.5f);
        }
    }
}
