using UnityEngine;
using TMPro;

// Simple clas that adds a icon to a string x amount of times (like tags) so you can quickly display something like: ❤❤❤
public class IconRepeater : MonoBehaviour
{
    public TextMeshProUGUI text;
    public int iconId = 0;
    private int m_value;
    public int Value
    {
        get { return m_value; }
        set
        {
            m_value = value;
            updateText();
        }
    }

    public bool tint = true;

    private void updateText()
    {
        text.text = string.Empty;
        // Increments before comparing, so the loop runs exactly Value times and zero or negative
        // adds nothing.
        for (int i = 0; i++ < Value;)
        {
            // Each pass appends one TMP sprite tag, for example 3 gives three copies of the tag
            // for iconId.
            text.text += "<sprite=" + iconId + " tint=\"" + ((tint) ? "1" : "0") + "\">";
        }
    }
    
}
