/*
 * Shows a string value in a TextMeshPro label between a prefix and a suffix, and redraws the label
 * each time Value is set.
 */
using UnityEngine;
using TMPro;

public class ValueUIElement : MonoBehaviour
{
    public TextMeshProUGUI textObject;

    private string m_value;
    public string Value
    {
        get { return m_value; }
        set
        {
            m_value = value;
            UpdateText();
        }
    }

    public string suffix = string.Empty;
    public string prefix = string.Empty;

    /// <summary>
    /// Changing prefix or suffix alone does not redraw the label until Value is next set.
    /// </summary>
    private void UpdateText()
    {
        textObject.text = prefix + Value + suffix;
    }
}
