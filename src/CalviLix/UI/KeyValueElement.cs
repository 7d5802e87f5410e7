using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalviLix.UI
{
    /// <summary>
    /// A row with a key text, a value text and a button.
    /// </summary>
    public class KeyValueElement : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_keyText;
        [SerializeField]
        private TextMeshProUGUI m_valueText;
        [SerializeField]
        private Button m_button;

        public string Key
        {
            get { return m_keyText.text; }
            set { m_keyText.text = value; }
        }

        public string Value
        {
            get { return m_valueText.text; }
            set { m_valueText.text = value; }
        }

        public Button Button => m_button;
    }
}
