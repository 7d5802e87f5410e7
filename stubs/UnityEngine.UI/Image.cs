// Stand-in for UnityEngine.UI.Image (Unity UI): keeps its sprite, colour and fill amount; draws nothing.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;
        private float m_fillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// 0 to 1; values outside are clamped.
        public float fillAmount
        {
            get { return m_fillAmount; }
            set { m_fillAmount = Mathf.Clamp01(value); }
        }
    }
}
