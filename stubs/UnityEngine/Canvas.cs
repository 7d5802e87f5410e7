// Stand-in for UnityEngine.Canvas and RenderMode (Unity UI): keeps its render mode; nothing is drawn.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }

        /// Unity rebuilds pending layouts here; the stand-in has none pending, so there is nothing to do.
        public static void ForceUpdateCanvases()
        {
        }
    }
}
