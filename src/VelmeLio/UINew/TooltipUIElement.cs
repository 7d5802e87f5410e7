/*
 * Holds a tooltip string and writes it to its TextMeshPro label whenever TooltipString is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace VelmeLio.UINew
{
	public class TooltipUIElement : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI tooltipText;
		private string tooltipString;
		public string TooltipString
		{
			get { return tooltipString; }
			set
			{
				tooltipString = value;
				tooltipText.text = tooltipString;
			}
		}
	}
}
