/*
 * Panel that builds and clears a list of menu buttons in response to events on its key. Open adds
 * buttons one by one with a delay and fades in each label. A click raises that item's event on the
 * same key. Close and disable remove the buttons and clear their click listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalviLix.UI;
using CalviLix.Util;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VelmeLio.MainMenu
{
    [Serializable]
    public class MenuItem
    {
        public string name;
        public string onClickEventKey;
    }

    public class Menu : UIPanelBase
    {
        public string eventKey = "MAIN";
        public string menuOpenEvent = "Menu/Open";
        public string menuCloseEvent = "Menu/Close";
        public string disableButtonsEvent = "Menu/Disable";
        public string enableButtonsEvent = "Menu/Enable";
        public MenuItem[] menuItems;

        void Awake()
        {
            // Menu registers itself directly, not through MenuEventReceiver, and unregisters in
            // OnDestroy.
            MenuEventHandler.RegisterListener(eventKey, onMenuEvent);
        }

        void OnDestroy()
        {
            MenuEventHandler.UnregisterListener(eventKey, onMenuEvent);
        }

        /// <summary>
        /// Each id is compared against the four configured event names; unmatched ids do nothing.
        /// </summary>
        private void onMenuEvent(string eventId)
        {
            if (eventId == menuOpenEvent)
            {
                OpenMenu(menuItems);
            }
            else if (eventId == menuCloseEvent)
            {
                CloseMenu();
            }
            else if (eventId == disableButtonsEvent)
            {
                enableButtons(false);
            }
            else if (eventId == enableButtonsEvent)
            {
                enableButtons(true);
            }
        }

        /// <summary>
        /// Every child of layout must carry a SimpleButton, or GetComponent returns null here.
        /// </summary>
        private void enableButtons(bool enable)
        {
            for (int i = 0; i < layout.transform.childCount; i++)
            {
                var child = layout.transform.GetChild(i);

                child.GetComponent<SimpleButton>().interactable = enable;
            }
        }

        void OnEnable()
        {
        }

        /// <summary>
        /// A null array is ignored; an empty one just starts a coroutine that adds nothing.
        /// </summary>
        public void OpenMenu(MenuItem[] items)
        {
            if (items == null)
            {
                return;
            }

            StartCoroutine(cr_openMenu(items, 0.25f));
        }

        /// <summary>
        /// Waits before the first button and after each one. With three items and a 0.25 delay,
        /// buttons appear at 0.25, 0.5 and 0.75 seconds.
        /// </summary>
        private IEnumerator cr_openMenu(MenuItem[] items, float delay)
        {
            yield return new WaitForSeconds(delay);

            foreach (var item in items)
            {
                AddElement(button =>
                {
                    // The label starts fully transparent and fades to opaque over 0.5 seconds.
                    var text = button.GetComponentInChildren<TextMeshProUGUI>();
                    text.text = item.name;
                    var c = text.color;
                    c.a = 0;
                    text.color = c;
                    
                    LeanTween.value(0.0f, 1.0f, 0.5f).setOnUpdate(value =>
                    {
                        var color = text.color;
                        color.a = value;
                        text.color = color;
                    });

                    SimpleButton b = button.GetComponent<SimpleButton>();
                    // Each button's closure captures its own item, so a click raises that item's
                    // onClickEventKey.
                    b.ClickHandler.AddListener(() =>
                    {
                        OnMenuButtonClicked(item.onClickEventKey);
                    });
                });
                yield return new WaitForSeconds(delay);
            }
        }


        private void OnMenuButtonClicked(string path)
        {
                MenuEventHandler.InvokeEvent(eventKey, path);
        }

        /// <summary>
        /// Clears listeners while removing buttons, so a removed button can no longer raise menu
        /// events.
        /// </summary>
        public void CloseMenu()
        {
            Clear(obj =>
            {
                var button = obj.GetComponent<SimpleButton>();
                if (button == null) return;

                button.ClickHandler.ClearListeners();
            });
        }

        void OnDisable()
        {
            CloseMenu();
        }
    }
}
