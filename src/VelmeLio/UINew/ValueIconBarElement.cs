/*
 * Adds a fill bar image to the value-and-icon element. fillValue reads and writes the image's fill
 * amount, clamped to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace VelmeLio.UINew
{
    public class ValueIconBarElement : ValueIconUIElement
    {
        public Image fillbarImage;

        public float fillValue
        {
            get { return fillbarImage.fillAmount; }
            set { fillbarImage.fillAmount = Mathf.Max(0, Mathf.Min(1, value)); }
        }
    }
}
