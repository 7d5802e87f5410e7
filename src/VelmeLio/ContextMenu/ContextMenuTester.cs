/*
 * Opens the shared context menu with the listed items at the mouse's world position on a right
 * click, when no menu is active, and logs the text of the clicked item.
 */
using VelmeLio.Scripts;
using UnityEngine;

namespace VelmeLio.ContextMenu
{
    public class ContextMenuTester : MonoBehaviour
    {
        public string[] items = new string[] { "test", "test2" };

        private void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonDown(1) && !ContextMenu.IsActive)
            {
                Debug.Log("Creating Context Menu");
                ContextMenu m = ContextMenu.Create("TestMenu", items, GeneralInput.MouseWorldPosition);
                // Subscribes after every Create, because Dismiss clears all subscribers.
                m.OnButtonClicked += Menu_OnButtonClicked;
            }
            Vector3 pos = GeneralInput.MouseWorldPosition;
            Debug.DrawLine(pos, pos * 2);
        }

        private void Menu_OnButtonClicked(int index)
        {
            Debug.Log(items[index] + " Clicked!");
        }
    }
}
