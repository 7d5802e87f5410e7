// Stand-in for UnityEngine.Application (Unity engine): Quit sets QuitRequested, which the host reads to stop.
namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Stub-only: set by Quit; the example stops when it is true.</summary>
        public static bool QuitRequested { get; set; }

        public static void Quit()
        {
            QuitRequested = true;
        }
    }
}
