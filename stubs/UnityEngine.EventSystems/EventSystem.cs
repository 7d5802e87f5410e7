// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): selection, pointer-over state, and stub-only pointer
// Click/Enter/Exit on a named object that call its handlers the way the EventSystem's input module would.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_current;
        // The object the pointer is over (stub-only state), and the mouse position when it got there.
        private static GameObject s_over;
        // The object that got the last pointer enter.
        private static GameObject s_entered;
        private static Vector2 s_overPosition;

        private GameObject m_currentSelected;

        static EventSystem()
        {
            Engine.OnReset += () =>
            {
                s_current = null;
                s_over = null;
                s_entered = null;
            };
        }

        /// The active event system; one is made (and kept across scenes) if the scene has none.
        public static EventSystem current
        {
            get
            {
                if (s_current == null)
                {
                    s_current = FindObjectOfType<EventSystem>();
                }
                if (s_current == null)
                {
                    var go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    s_current = go.AddComponent<EventSystem>();
                }
                return s_current;
            }
        }

        public GameObject currentSelectedGameObject => m_currentSelected;

        private void OnEnable()
        {
            if (s_current == null)
            {
                s_current = this;
            }
        }

        private void OnDisable()
        {
            if (s_current == this)
            {
                s_current = null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_currentSelected == selected)
            {
                return;
            }
            m_currentSelected = selected;
            if (selected != null)
            {
                var data = new BaseEventData(this);
                foreach (var h in Handlers<ISelectHandler>(selected))
                {
                    h.OnSelect(data);
                }
            }
        }

        /// True while the pointer is on a UI object that takes raycasts: one that Enter or Click put it on,
        /// as long as the mouse has not moved since.
        public bool IsPointerOverGameObject()
        {
            return s_over != null && s_over.activeInHierarchy && !IsRaycastBlocked(s_over) && MousePosition() == s_overPosition;
        }

        // ---- Stub-only: the pointer actions of the example's `ui NAME` ----

        /// The active object of that name, else the object of the first active text component showing exactly
        /// that text or that first line (rich-text tags aside), else null.
        public static GameObject FindByName(string name)
        {
            var go = GameObject.Find(name);
            if (go != null)
            {
                return go;
            }
            foreach (var text in FindObjectsOfType<TMPro.TMP_Text>())
            {
                if (text.isActiveAndEnabled && text.GetParsedText().Trim().Split('\n')[0].Trim() == name)
                {
                    return text.gameObject;
                }
            }
            return null;
        }

        /// A left click on go: selects the nearest selectable object up its hierarchy, then calls the
        /// IPointerClickHandlers (a Button's onClick, EventTrigger entries) of the nearest object up the
        /// hierarchy that has one. False if go is inactive, under a CanvasGroup that blocks raycasts, or
        /// nothing handled the click.
        public static bool Click(GameObject go)
        {
            if (!Hittable(go))
            {
                return false;
            }
            var system = current;
            var data = NewPointerData(system, go);
            SetOver(go);
            system.SetSelectedGameObject(HandlerObject<ISelectHandler>(go));
            var target = HandlerObject<IPointerClickHandler>(go);
            if (target == null)
            {
                return false;
            }
            foreach (var h in Handlers<IPointerClickHandler>(target))
            {
                h.OnPointerClick(data);
            }
            return true;
        }

        /// The pointer moves onto go: exit goes to the objects left (from the previous one up to the common
        /// parent), enter to go and its parents up to that common parent. False if go cannot be hit.
        public static bool Enter(GameObject go)
        {
            if (!Hittable(go))
            {
                return false;
            }
            var data = NewPointerData(current, go);
            var common = CommonAncestor(s_entered, go);
            if (s_entered != null)
            {
                for (var t = s_entered.transform; t != null && t != common; t = t.parent)
                {
                    foreach (var h in Handlers<IPointerExitHandler>(t.gameObject))
                    {
                        h.OnPointerExit(data);
                    }
                }
            }
            for (var t = go.transform; t != null && t != common; t = t.parent)
            {
                foreach (var h in Handlers<IPointerEnterHandler>(t.gameObject))
                {
                    h.OnPointerEnter(data);
                }
            }
            s_entered = go;
            SetOver(go);
            return true;
        }

        /// The pointer leaves go: exit goes to the object entered last if it is go or inside go, and up from
        /// there through go and each of its parents. False if go is null.
        public static bool Exit(GameObject go)
        {
            if (go == null)
            {
                return false;
            }
            var data = NewPointerData(current, null);
            var from = s_entered != null && CommonAncestor(s_entered, go) == go.transform ? s_entered : go;
            for (var t = from.transform; t != null; t = t.parent)
            {
                foreach (var h in Handlers<IPointerExitHandler>(t.gameObject))
                {
                    h.OnPointerExit(data);
                }
            }
            s_over = null;
            s_entered = null;
            return true;
        }

        private static bool Hittable(GameObject go)
        {
            return go != null && go.activeInHierarchy && !IsRaycastBlocked(go);
        }

        private static PointerEventData NewPointerData(EventSystem system, GameObject over)
        {
            return new PointerEventData(system)
            {
                button = PointerEventData.InputButton.Left,
                position = MousePosition(),
                pointerEnter = over
            };
        }

        private static void SetOver(GameObject go)
        {
            s_over = go;
            s_overPosition = MousePosition();
        }

        private static Vector2 MousePosition()
        {
            Vector3 p = Input.mousePosition;
            return new Vector2(p.x, p.y);
        }

        /// A CanvasGroup on the object or a parent with blocksRaycasts off hides it from the pointer.
        private static bool IsRaycastBlocked(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                {
                    return true;
                }
            }
            return false;
        }

        private static Transform CommonAncestor(GameObject a, GameObject b)
        {
            if (a == null || b == null)
            {
                return null;
            }
            for (var t = b.transform; t != null; t = t.parent)
            {
                for (var u = a.transform; u != null; u = u.parent)
                {
                    if (u == t)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        /// The components of go that implement T and are active and enabled.
        private static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            foreach (var c in go.GetComponents<Component>())
            {
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled))
                {
                    list.Add(handler);
                }
            }
            return list;
        }

        /// The nearest object from go up its hierarchy that has a handler of type T.
        private static GameObject HandlerObject<T>(GameObject go) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }
}
