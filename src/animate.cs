/*
 * Tweens the object's scale from 0.01 to 1 over four seconds on start.
 */
using UnityEngine;

public class animate : MonoBehaviour
{
    void Start()
    {
        transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        LeanTween.scale(gameObject, Vector3.one, 4f);
    }
}
