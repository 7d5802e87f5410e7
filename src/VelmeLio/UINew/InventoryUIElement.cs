/*
 * Shows an inventory entry as a sprite in an Image and an amount string in a TextMeshPro label.
 * Both properties write straight through to their components, and Clear blanks both.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace VelmeLio.UINew
{
	public class InventoryUIElement : MonoBehaviour
	{
		[SerializeField]
		private Image m_icon;
		public Sprite Icon
		{
			get { return m_icon.sprite; }
			set { m_icon.sprite = value; }
		}

		[SerializeField]
		private TextMeshProUGUI m_amountText;
		private string iconString;
		private string amountString;
		public string ValueText
		{
			get { return amountString; }
			set
			{
				amountString = value;
				m_amountText.text = amountString;
			}
		}

		// Use this for initialization
		void Start()
		{

		}

		public void Clear()
		{

			ValueText = string.Empty;
			Icon = null;

		}
	}
}
