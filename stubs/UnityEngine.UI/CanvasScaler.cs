// Stand-in for UnityEngine.UI.CanvasScaler (Unity UI): added with a canvas; the headless screen is never rescaled.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
    }
}
