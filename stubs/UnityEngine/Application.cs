// Stand-in for UnityEngine.Application (Unity engine): Quit sets QuitRequested, which the host reads to stop.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string s_persistentDataPath;

        /// <summary>Stub-only: set by Quit; the example stops when it is true.</summary>
        public static bool QuitRequested { get; set; }

        public static bool isPlaying => true;

        /// <summary>A folder under the app's base directory (created on first use); stub-only setter for tests.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null)
                {
                    s_persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                }
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set => s_persistentDataPath = value;
        }

        public static void Quit()
        {
            QuitRequested = true;
        }
    }
}
