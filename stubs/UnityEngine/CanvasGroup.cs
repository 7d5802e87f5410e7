// Stand-in for UnityEngine.CanvasGroup (Unity UI): alpha, interactable and blocksRaycasts for a UI subtree;
// EventSystem and Selectable read the last two.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        private float m_alpha = 1f;

        public float alpha
        {
            get { return m_alpha; }
            set { m_alpha = Mathf.Clamp01(value); }
        }

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }
}
