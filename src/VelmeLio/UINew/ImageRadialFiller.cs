/*
 * Sets the fill amount of the Image on this GameObject, clamped to 0..1. At start it shows level 2
 * of 5, a fill of 0.4.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VelmeLio.UINew
{
	public class ImageRadialFiller : MonoBehaviour
	{
		private Image radialImage;
		// Use this for initialization
		void Start()
		{
			radialImage = GetComponent<Image>();
			int maxLevels = 5;
			int currentLevel = 2;
			SetRadialFill((float)currentLevel / maxLevels);
		}

		public void SetRadialFill(float fillPercentage)
		{
			float fill = fillPercentage;
			if (fill > 1)
				fill = 1;
			else if (fill < 0)
				fill = 0;
			radialImage.fillAmount = fill;
		}
	}
}
