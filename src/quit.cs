/*
 * Quits the application when the SimpleButton on the same object is clicked.
 */
using UnityEngine;
using VelmeLio.MainMenu;

public class quit : MonoBehaviour
{
    void Start()
    {
        var button = GetComponent<SimpleButton>();
        button.ClickHandler.AddListener(() =>
        {
            Application.Quit();
        });
    }
}
