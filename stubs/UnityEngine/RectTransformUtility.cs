// Stand-in for UnityEngine.RectTransformUtility (Unity engine): world to screen points for screen-space UI.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
        }
    }
}
