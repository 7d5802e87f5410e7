// Stand-in for UnityEngine.Object (Unity engine): name, Unity-style null for destroyed objects, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;

        private string m_name = string.Empty;
        private readonly int m_instanceId = ++s_nextId;
        internal bool m_destroyed;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => m_name;

        internal virtual void SetName(string value) => m_name = value;

        public override string ToString() => name;

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode() => m_instanceId;

        private static bool IsNull(Object o) => (object)o == null || o.m_destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object o) => !IsNull(o);

        public static Object Instantiate(Object original) => ObjectCopier.Instantiate(original, null, false, null);

        public static Object Instantiate(Object original, Transform parent) => ObjectCopier.Instantiate(original, parent, false, null);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            ObjectCopier.Instantiate(original, parent, instantiateInWorldSpace, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            ObjectCopier.Instantiate(original, null, true, (position, rotation));

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Instantiate((Object)original, parent, worldPositionStays);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);

        /// <summary>Destroys the object at the end of the frame (after t seconds if given).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
            {
                Lifecycle.QueueDestroy(obj, t);
            }
        }

        /// <summary>
        /// Any target that is neither a Component nor a GameObject fails the cast here with
        /// InvalidCastException, whereas Unity accepts other objects without that exception.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) =>
            SceneManagement.SceneManager.MoveToDontDestroyOnLoad(target is Component c ? c.gameObject : (GameObject)target);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in FindAll(typeof(T), false))
            {
                found.Add((T)o);
            }
            return found.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            List<Object> found = FindAll(type, true);
            return found.Count > 0 ? found[0] : null;
        }

        /// <summary>Active GameObjects, or components on them, of the type in every loaded scene and DontDestroyOnLoad.</summary>
        private static List<Object> FindAll(Type type, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in SceneManagement.SceneManager.AllLiveObjects(true))
            {
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                else
                {
                    foreach (Component c in go.m_components)
                    {
                        if (type.IsInstanceOfType(c))
                        {
                            found.Add(c);
                            if (firstOnly)
                            {
                                return found;
                            }
                        }
                    }
                }
                if (firstOnly && found.Count > 0)
                {
                    return found;
                }
            }
            return found;
        }
    }
}
