// Stand-in for UnityEngine.GameObject (Unity engine): active state, layer, tag, components, Find and SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Each object keeps its components in one list whose first slot holds its Transform or
    /// RectTransform, which ReplaceTransform swaps in place. Adding components, SetActive and
    /// SendMessage defer to Lifecycle, which sends Awake and OnEnable only while the object is live
    /// in a scene. Component searches walk that list and then the Transform children depth first.
    /// </summary>
    public enum SendMessageOptions
    {
        /// <summary>
        /// Only RequireReceiver exists in this stub, while Unity also offers DontRequireReceiver,
        /// so here a caller cannot opt out of the missing-receiver error.
        /// </summary>
        RequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal SceneData m_scene;
        internal bool m_isAsset;
        internal bool m_constructing;
        private string m_tag = "Untagged";

        public GameObject(string name) : this(name, (Type[])null)
        {
        }

        public GameObject(string name, params Type[] components)
            : this(name, components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0, SceneManager.TargetScene)
        {
            if (components != null)
            {
                foreach (Type t in components)
                {
                    AddComponent(t);
                }
            }
        }

        /// <summary>A bare object with a (Rect)Transform, registered as a root of the scene if one is given.</summary>
        internal GameObject(string name, bool rectTransform, SceneData scene)
        {
            this.name = name;
            Transform t = rectTransform ? new RectTransform() : new Transform();
            t.m_gameObject = this;
            m_components.Add(t);
            if (scene != null)
            {
                m_scene = scene;
                scene.roots.Add(this);
            }
        }

        public GameObject gameObject => this;

        public Transform transform => (Transform)m_components[0];

        /// <summary>
        /// This stub keeps any integer, while Unity accepts only layers 0 to 31 and logs an error
        /// for any other value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// This stub accepts any non-null string as a tag, unlike Unity, which throws when the tag
        /// is not defined in the project's tag list.
        /// </summary>
        public string tag
        {
            get => m_tag;
            set => m_tag = value ?? throw new ArgumentNullException(nameof(value));
        }

        public bool CompareTag(string tag) => m_tag == tag;

        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.parent;
                return m_activeSelf && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed)
            {
                return;
            }
            bool wasActive = Lifecycle.IsActiveLive(this);
            m_activeSelf = value;
            Lifecycle.ActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => AddComponentInternal(componentType, true);

        internal Component AddComponentInternal(Type type, bool addRequired)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + type + "' is not a component type that can be added.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                {
                    return ReplaceTransform();
                }
                return transform;
            }
            if (addRequired)
            {
                foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    if (GetComponent(req.RequiredType) == null)
                    {
                        AddComponentInternal(req.RequiredType, true);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (Lifecycle.IsActiveLive(this))
            {
                Lifecycle.AwakeComponent(c);
            }
            return c;
        }

        private RectTransform ReplaceTransform()
        {
            Transform old = transform;
            RectTransform rt = new RectTransform();
            rt.m_gameObject = this;
            rt.m_localPosition = old.m_localPosition;
            rt.m_localRotation = old.m_localRotation;
            rt.m_localScale = old.m_localScale;
            rt.m_parent = old.m_parent;
            if (old.m_parent != null)
            {
                old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            }
            rt.m_children.AddRange(old.m_children);
            foreach (Transform child in rt.m_children)
            {
                child.m_parent = rt;
            }
            m_components[0] = rt;
            old.m_destroyed = true;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>Depth first, this object first; inactive objects are skipped unless includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, includeInactive || activeInHierarchy, includeInactive, list);
            return list.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool visit, bool includeInactive, List<T> list)
        {
            if (!visit)
            {
                return;
            }
            foreach (Component c in go.m_components)
            {
                if (c is T t)
                {
                    list.Add(t);
                }
            }
            foreach (Transform child in go.transform.m_children)
            {
                CollectInChildren(child.gameObject, includeInactive || child.gameObject.m_activeSelf, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        /// <summary>
        /// This stub has only the overload that takes a value, while Unity also has SendMessage
        /// with just a method name.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                {
                    received |= Lifecycle.SendMessage(mb, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("Nothing on " + name + " takes " + methodName);
            }
        }

        /// <summary>The first active object of that name (or "Root/Child" path) in the loaded scenes.</summary>
        public static GameObject Find(string name)
        {
            int slash = name.IndexOf('/');
            foreach (GameObject go in SceneManager.AllLiveObjects(true))
            {
                if (slash < 0)
                {
                    if (go.name == name)
                    {
                        return go;
                    }
                }
                else if (go.transform.parent == null && go.name == name.Substring(0, slash))
                {
                    Transform t = go.transform.Find(name.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }
    }
}
