// Stand-in for Fungus.EventDispatcher (Fungus): the manager's event hub; src only keeps a reference to it.
using UnityEngine;

namespace Fungus
{
    public class EventDispatcher : MonoBehaviour
    {
    }
}
