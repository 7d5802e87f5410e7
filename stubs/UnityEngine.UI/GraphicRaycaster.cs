// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI): added with a canvas; pointer hits go through EventSystem's Click/Enter/Exit.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
