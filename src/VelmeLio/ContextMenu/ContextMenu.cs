/*
 * Shows a single reused pop-up menu of text buttons at a world position and reports the clicked
 * button by index. Create loads the prefab on first use or reactivates the existing instance. Init
 * then hides old buttons, fills in the items, positions the menu and sets the Init state. Update
 * moves it to Ready on its next call, and only in Ready can auto-fade or mouse clicks dismiss it.
 * Dismiss clears all click subscribers and deactivates the object, and OnDisable sets the state
 * back to Disabled. The static settings are shared by every menu and can be set from outside, as
 * ContextMenuConfig does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace VelmeLio.ContextMenu
{
    public class ContextMenu : MonoBehaviour
    {
        public static string prefabPath = "Prefabs/ContextMenu";
        public static string buttonPrefabPath = "Prefabs/ContextMenuButton";
        /// <summary>
        /// Both rules are checked in Update: a primary click over no UI element, or a secondary
        /// click over any UI element, not only this menu.
        /// </summary>
        public static bool ClickPrimaryOutsideDismiss = true;
        public static bool CLickSecondaryInsideDismiss = true;

        private static ContextMenu m_instance;
        private List<Button> m_buttons = new List<Button>();
        private string[] m_headers;
        private VerticalLayoutGroup m_layout;
        private State m_state = State.Disabled;
        private TextMeshProUGUI m_title;
        private Transform m_container;
        private static Canvas m_canvas;
        private static bool m_autoFade;
        private static float fadeDuration;
        /// <summary>
        /// The fade counter is static; Init and UpdatePosition reset it.
        /// </summary>
        private static float m_fadeCounter;

        public event Action<int> OnButtonClicked;

        /// <summary>
        /// Init lasts for one Update call, so clicks are only checked from the following call
        /// onward.
        /// </summary>
        public enum State
        {
            Disabled,
            Init,
            Ready,
        }

        /// <summary>
        /// The setter reuses existing buttons and adds new ones only when more are needed. It
        /// doesn't hide surplus buttons; Init hides all of them beforehand.
        /// </summary>
        public string[] Items
        {
            get
            {
                return m_headers;
            }
            set
            {
                m_headers = value;

                for (int i = 0; i < m_headers.Length; i++)
                {
                    // Count - 1 < i means button i doesn't exist yet; for example, with 2 buttons,
                    // item index 2 adds a third.
                    if (m_buttons.Count - 1 < i)
                    {
                        AddButton();
                    }

                    // includeInactive lets the label be found even while the button is still
                    // inactive.
                    m_buttons[i].GetComponentInChildren<TextMeshProUGUI>(true).text = m_headers[i];
                    m_buttons[i].gameObject.SetActive(true);
                }

                Rescale();

            }
        }

        /// <summary>
        /// Looked up by child name on first access and cached afterwards.
        /// </summary>
        public Transform ButtonContainer
        {
            get
            {
                if (m_container == null)
                {
                    m_container = transform.Find("ButtonContainer");
                }
                return m_container;
            }
        }

        public string Title
        {
            get
            {
                if (m_title == null)
                {
                    m_title = transform.Find("Title").GetComponent<TextMeshProUGUI>();
                }

                return m_title.text;
            }
            set
            {
                if (m_title == null)
                {
                    m_title = transform.Find("Title").GetComponent<TextMeshProUGUI>();
                }

                m_title.text = value;
            }
        }

        /// <summary>
        /// True while the shared instance exists and is in Init or Ready. Once dismissed, OnDisable
        /// leaves it Disabled.
        /// </summary>
        public static bool IsActive
        {
            get
            {
                return m_instance != null && (m_instance.m_state == State.Init || m_instance.m_state == State.Ready);
            }
        }

        /// <summary>
        /// Falls back to the first Canvas found in the scene when none was assigned.
        /// </summary>
        public static Canvas MenuCanvas
        {
            get
            {
                if (m_canvas == null)
                {
                    m_canvas = FindObjectOfType<Canvas>();
                }

                return m_canvas;
            }
            set
            {
                m_canvas = value;
            }
        }

        public static bool AutoFade
        {
            get
            {
                return m_autoFade;
            }
            set
            {
                m_autoFade = value;
            }
        }

        public static float AutoFadeDuration
        {
            get
            {
                return fadeDuration;
            }
            set
            {
                fadeDuration = value;
            }
        }

        /// <summary>
        /// In Ready, an expired auto-fade takes precedence over click checks in the same frame.
        /// </summary>
        private void Update()
        {
            switch (m_state)
            {
                case State.Init:
                    m_state = State.Ready;
                    break;
                case State.Ready:
                    if (m_autoFade) m_fadeCounter += Time.deltaTime;

                    if (m_autoFade && m_fadeCounter >= AutoFadeDuration)
                    {
                        Fade();
                    }
                    else if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
                    {
                        if (ClickPrimaryOutsideDismiss) Dismiss();
                    } else if (Input.GetMouseButtonDown(1) && EventSystem.current.IsPointerOverGameObject())
                    {
                        if (CLickSecondaryInsideDismiss) Dismiss();
                    }
                    break;
            }
        }

        void Fade()
        {
            Debug.Log("Fade Activated. TODO: add animation");
            Dismiss();
        }
        void AddButton()
        {
            var go = Instantiate(Resources.Load<GameObject>(buttonPrefabPath));
            Button b = go.GetComponent<Button>();
            b.transform.SetParent(ButtonContainer);
            b.onClick.AddListener(handleButtonClick);
            m_buttons.Add(b);
            Rescale();
        }

        void Rescale()
        {
            StartCoroutine(cr_rescale());
        }

        /// <summary>
        /// Waits one frame before reading sizes, then sets the menu's height to the title height
        /// plus the button container height, keeping its width.
        /// </summary>
        IEnumerator cr_rescale()
        {
            yield return null;

            var size = (transform as RectTransform).sizeDelta;

            RectTransform title = transform.Find("Title") as RectTransform;
            RectTransform container = transform.Find("ButtonContainer") as RectTransform;


            size.y = title.sizeDelta.y;

            size.y = size.y + container.sizeDelta.y;
            (transform as RectTransform).sizeDelta = size;
        }

        /// <summary>
        /// Finds the clicked button through the EventSystem's current selection. Its position in
        /// m_buttons equals its item index, and the menu is dismissed after subscribers have been
        /// told.
        /// </summary>
        void handleButtonClick()
        {
            var go = EventSystem.current.currentSelectedGameObject;
            
            Button b = go.GetComponent<Button>();

            if (b != null)
            {
                int i = m_buttons.IndexOf(b);
                Debug.Log("Found Button index " + i);
                OnButtonClicked?.Invoke(i);
            }
            Dismiss();
        }

        private void Awake()
        {
            m_layout = GetComponent<VerticalLayoutGroup>();
        }
        private void Start()
        {

        }
        private void OnEnable()
        {

        }

        private void OnDisable()
        {
            m_state = State.Disabled;
        }

        /// <summary>
        /// Clearing OnButtonClicked drops every subscriber, so each caller of Create has to
        /// subscribe again.
        /// </summary>
        public void Dismiss()
        {
            Debug.Log("Dismiss!");

            OnButtonClicked = null;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The menu is parented to MenuCanvas only on first creation; later calls reuse the same
        /// object. The title is set after Init.
        /// </summary>
        public static ContextMenu Create(string title, string[] items, Vector3 worldPosition)
        {
            if (m_instance == null)
            {
                m_instance = Instantiate(Resources.Load<GameObject>(prefabPath)).GetComponent<ContextMenu>();
                m_instance.transform.SetParent(MenuCanvas.transform);
            }
            else
            {
                m_instance.gameObject.SetActive(true);
            }
            m_instance.Init(items, worldPosition);
            m_instance.Title = title;
            return m_instance;
        }

        /// <summary>
        /// Also restarts the auto-fade timer, so a menu that keeps being moved stays open.
        /// </summary>
        public void UpdatePosition(Vector3 worldPosition)
        {
            m_fadeCounter = 0;
            setPosition(worldPosition);
        }

        private void Init(string[] items, Vector3 worldPosition)
        {
            foreach(Button b in m_buttons)
            {
                b.gameObject.SetActive(false);
            }
            Debug.Log("Context Menu Init with " + items.Length + " items");
            Items = items;
            setPosition(worldPosition);
            m_fadeCounter = 0;

            m_state = State.Init;
        }

        private void setPosition(Vector3 worldPosition)
        {
            // The screen point from the main camera is assigned directly as the menu's position.
            transform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPosition);
        }
    }
}
