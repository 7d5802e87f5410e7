/*
 * Toggles this RectTransform between its size at Start and that size grown by horizontalExpand and
 * verticalExpand, animating over a quarter second on each click of the expand button. If no button
 * is assigned, it looks for a child named "ExpandButton".
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewExpand : MonoBehaviour
{
    public Button expandButton;
    public bool expanded;
    public float horizontalExpand;
    public float verticalExpand;
    private Vector2 startSize;

    // Start is called before the first frame update
    void Start()
    {
        if (expandButton == null)
        {
            var t = transform.Find("ExpandButton");
            if (t != null)
            {
                expandButton = t.GetComponent<Button>();
            }
        }
        if (expandButton != null)
        {
            expandButton.onClick.AddListener(() =>
            {
                expand();
            });
        }
        // Read once here, so each toggle returns to this size even if the size was changed
        // elsewhere in between.
        startSize = (transform as RectTransform).sizeDelta;
    }

    private void expand()
    {
        Vector2 newSize;

        if (!expanded)
        {
            // For example, a start size of (200, 100) with horizontalExpand 50 and verticalExpand
            // 0 grows to (250, 100).
            newSize = startSize + new Vector2(horizontalExpand, verticalExpand);
        }
        else
        {
            newSize = startSize;
        }

        expanded = !expanded;

        LeanTween.size(transform as RectTransform, newSize, 0.25f);
    }
}
