// Stand-in for UnityEngine.UI.LayoutGroup and VerticalLayoutGroup (Unity UI): markers
// that a panel lays out its children; nothing is measured headless.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
    }
}
