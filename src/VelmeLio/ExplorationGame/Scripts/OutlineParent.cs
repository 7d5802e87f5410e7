using UnityEngine;

namespace VelmeLio.ExplorationGame.Scripts
{
    /// <summary>
    /// Switches every Outline under this object on and off with its own enabled state.
    /// </summary>
    public class OutlineParent : MonoBehaviour
    {
        private void OnEnable()
        {
            setOutlines(true);
        }

        private void OnDisable()
        {
            setOutlines(false);
        }

        private void setOutlines(bool on)
        {
            foreach (Outline outline in GetComponentsInChildren<Outline>())
            {
                outline.enabled = on;
            }
        }
    }
}
