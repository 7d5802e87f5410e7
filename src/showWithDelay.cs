/*
 * Adds a transparent CanvasGroup on start, then after two seconds fades it to full opacity over
 * two seconds.
 */
using UnityEngine;

public class showWithDelay : MonoBehaviour
{

    private CanvasGroup m_group;
    void Start()
    {
        m_group = gameObject.AddComponent<CanvasGroup>();
        m_group.alpha = 0f;

        Invoke("fade", 2f);
    }

    private void fade()
    {
        LeanTween.value(0f, 1f, 2f).setOnUpdate((float f) =>
        {
            m_group.alpha = f;
        });
    }


}
