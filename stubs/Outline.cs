// Stand-in for the Outline highlight component (the "Quick Outline" asset, global namespace): keeps its mode and colour,
// and is switched on and off through enabled; nothing is drawn.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public enum Mode
    {
        OutlineAll,
        SilhouetteOnly
    }

    [SerializeField]
    private Mode outlineMode = Mode.OutlineAll;
    [SerializeField]
    private Color outlineColor = Color.white;

    public Mode OutlineMode
    {
        get { return outlineMode; }
        set { outlineMode = value; }
    }

    public Color OutlineColor
    {
        get { return outlineColor; }
        set { outlineColor = value; }
    }
}
