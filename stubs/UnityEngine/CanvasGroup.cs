// Stand-in for UnityEngine.CanvasGroup (Unity UI): alpha, interactable and blocksRaycasts for a UI subtree;
// EventSystem and Selectable read the last two.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }
    }
}
