using UnityEngine;

namespace VelmeLio.UINew
{
	/// <summary>
	/// The one tooltip popup of the UI: TooltipContainers show their text in it while hovered.
	/// Instance is null while no UI scene holds one.
	/// </summary>
	public class TooltipToggler : MonoBehaviour
	{
		[SerializeField]
		private UIPopupToggler m_popup;
		[SerializeField]
		private TooltipUIElement m_tooltip;

		private static TooltipToggler m_instance;
		public static TooltipToggler Instance => m_instance;

		private void Awake()
		{
			m_instance = this;
			m_popup.EnablePopup(false, false);
		}

		/// <summary>
		/// An empty text hides the popup instead of showing an empty box.
		/// </summary>
		public void ShowTooltip(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				HideTooltip();
				return;
			}
			m_tooltip.TooltipString = text;
			// Follows the cursor while shown.
			m_popup.EnablePopup(true, true);
		}

		public void HideTooltip()
		{
			m_popup.EnablePopup(false, false);
		}

		private void OnDestroy()
		{
			if (m_instance == this)
				m_instance = null;
		}
	}
}
