// Stand-in for UnityEngine.UI.LayoutGroup, HorizontalOrVerticalLayoutGroup and VerticalLayoutGroup (Unity UI): markers
// that a panel lays out its children; nothing is measured headless.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
