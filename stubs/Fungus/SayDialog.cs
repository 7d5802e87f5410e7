// Stand-in for Fungus.SayDialog (Fungus): a dialog the narrative panels reference; src only keeps references to it.
using UnityEngine;

namespace Fungus
{
    public class SayDialog : MonoBehaviour
    {
    }
}
