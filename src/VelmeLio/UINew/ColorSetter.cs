/*
 * Paints the Image and the TextMeshPro text on its own GameObject with the primary or secondary
 * color of the assigned UIColorTheme, once at start and again each time SetMyColor is called.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace VelmeLio.UINew
{
	public class ColorSetter : MonoBehaviour
	{
		[SerializeField]
		private UIColorTheme colorTheme;

		private enum UIColors { Primary, Secondary }
		[SerializeField]
		private UIColors myColor = UIColors.Primary;

		// Use this for initialization
		void Start()
		{
			SetMyColor();
		}

		public void SetMyColor()
		{
			Image img = GetComponent<Image>();
			if (img != null)
			{
				if (myColor == UIColors.Primary)
					img.color = colorTheme.primaryColor;
				else
					img.color = colorTheme.secondaryColor;
			}

			TextMeshProUGUI tmpText = GetComponent<TextMeshProUGUI>();
			if (tmpText != null)
			{
				if (myColor == UIColors.Primary)
					tmpText.color = colorTheme.primaryColor;
				else
					tmpText.color = colorTheme.secondaryColor;
			}
		}

		/// <summary>
		/// Only stores the theme; SetMyColor must be called afterwards to repaint.
		/// </summary>
		public void SetColorTheme(UIColorTheme colorTheme)
		{
			this.colorTheme = colorTheme;
		}
	}
}
