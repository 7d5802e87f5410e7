// Stand-in for UnityEngine.UI.Image (Unity UI): keeps its sprite, colour and fill amount; draws nothing.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// 0 to 1; values outside are clamped.
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
