/*
 * Shows a status effect through three TextMeshPro labels for icon, magnitude and duration, and
 * each property writes its label as soon as it is set. Setting IsNegativeEffect repaints every
 * linked ColorSetter with either the positive or the negative theme.
 */
using UnityEngine;
using TMPro;

namespace VelmeLio.UINew
{
	public class StatusEffectUIElement : CustomUIElement
	{
		[SerializeField]
		private TextMeshProUGUI iconText;
		private string iconString;
		public override string Icon
		{
			get { return iconString; }
			set
			{
				iconString = value;

				// Wraps the name in a TextMeshPro sprite tag with no tint attribute.
				iconText.text = "<sprite name=\"" + iconString + "\">";
			}
		}

		[SerializeField]
		private TextMeshProUGUI magnitudeText;
		private string magnitudeString;
		public override string ValueText
		{
			get { return magnitudeString; }
			set
			{
				magnitudeString = value;
				magnitudeText.text = magnitudeString;
			}
		}

		[SerializeField]
		private TextMeshProUGUI durationText;
		private string durationString;
		public string DurationText
		{
			get { return durationString; }
			set
			{
				durationString = value;
				durationText.text = durationString;
			}
		}

		private bool isNegativeEffect = false;
		public bool IsNegativeEffect
		{
			get { return isNegativeEffect; }
			set
			{
				isNegativeEffect = value;
				for (int i = 0; i < colorSetters.Length; i++)
				{
					if (isNegativeEffect)
						colorSetters[i].SetColorTheme(negativeColorTheme);
					else
						colorSetters[i].SetColorTheme(positiveColorTheme);

					// SetColorTheme only stores the theme, so SetMyColor is needed to apply it
					// now.
					colorSetters[i].SetMyColor();
					
				}
			}
		}

		[SerializeField]
		private ColorSetter[] colorSetters;
		[SerializeField]
		private UIColorTheme positiveColorTheme;
		[SerializeField]
		private UIColorTheme negativeColorTheme;
	}
}
