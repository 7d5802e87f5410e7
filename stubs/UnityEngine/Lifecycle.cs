// Stand-in internals (Unity engine): the message lifecycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy) and the destroy queue.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Tracks awakened MonoBehaviours in one list that Engine walks each frame for Start, Update
    /// and LateUpdate, and keeps a timed queue of pending destroys. An object takes part only while
    /// IsLive holds for its root, so activation, enabling and destruction test it before sending
    /// Awake, OnEnable, OnDisable or OnDestroy. Flags on each component make Awake and Start run
    /// once and pair each OnEnable with at most one OnDisable. A set of objects being destroyed
    /// stops re-entry from OnDestroy handlers. Messages finds lifecycle methods by reflection and
    /// caches them per type, and Call logs a message's exception so the loop goes on.
    /// </summary>
    internal static class Lifecycle
    {
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
        private static readonly HashSet<Object> s_destroying = new HashSet<Object>();

        /// <summary>In the loop: not destroyed, not an asset, not being copied, not waiting for its scene builder.</summary>
        internal static bool IsLive(GameObject go)
        {
            if ((object)go == null || go.m_destroyed)
            {
                return false;
            }
            GameObject root = go.transform.root.gameObject;
            if (root.m_isAsset || root.m_constructing || root.m_scene == null)
            {
                return false;
            }
            return SceneManager.s_building == null || root.m_scene != SceneManager.s_building;
        }

        internal static bool IsActiveLive(GameObject go) => IsLive(go) && go.activeInHierarchy;

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = IsActiveLive(go);
            if (now && !wasActive)
            {
                Activate(go);
            }
            else if (!now && wasActive)
            {
                Deactivate(go);
            }
        }

        /// <summary>Awakes and enables what isn't yet, depth first; does nothing on objects outside the loop.</summary>
        internal static void Activate(GameObject go)
        {
            if (!IsActiveLive(go))
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (!go.activeInHierarchy || go.m_destroyed)
                {
                    return;
                }
                if (!c.m_destroyed && c.m_gameObject == go)
                {
                    AwakeComponent(c);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.m_parent == go.transform && child.gameObject.m_activeSelf)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void AwakeComponent(Component c)
        {
            if (!c.m_awakened)
            {
                c.m_awakened = true;
                Guard(c.OnStubAwake, c);
                if (c is MonoBehaviour mb)
                {
                    s_behaviours.Add(mb);
                    Call(mb, mb.m_messages.Awake);
                }
            }
            if (c is Behaviour b)
            {
                Enable(b);
            }
        }

        private static void Enable(Behaviour b)
        {
            if (b.m_enableCalled || !b.m_enabled || b.m_destroyed || !IsActiveLive(b.m_gameObject))
            {
                return;
            }
            b.m_enableCalled = true;
            Guard(b.OnStubEnable, b);
            if (b is MonoBehaviour mb)
            {
                Call(mb, mb.m_messages.OnEnable);
            }
        }

        private static void Disable(Behaviour b)
        {
            if (!b.m_enableCalled)
            {
                return;
            }
            b.m_enableCalled = false;
            Guard(b.OnStubDisable, b);
            if (b is MonoBehaviour mb)
            {
                Call(mb, mb.m_messages.OnDisable);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.m_enabled)
            {
                Disable(b);
            }
            else if (b.m_awakened)
            {
                Enable(b);
            }
        }

        /// <summary>OnDisable for everything enabled below go; their coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is Behaviour b)
                {
                    Disable(b);
                }
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        internal static void AwakeScriptable(ScriptableObject so)
        {
            Messages m = Messages.For(so.GetType());
            Call(so, m.Awake);
            if (!so.m_destroyed && !so.m_enableCalled)
            {
                so.m_enableCalled = true;
                Call(so, m.OnEnable);
            }
        }

        /// <summary>Start for every enabled behaviour that hasn't started; again for those that appear meanwhile.</summary>
        internal static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (!mb.m_started && mb.m_enableCalled && !mb.m_destroyed)
                    {
                        mb.m_started = true;
                        any = true;
                        if (Call(mb, mb.m_messages.Start) is System.Collections.IEnumerator routine && mb.m_gameObject.activeInHierarchy)
                        {
                            mb.StartCoroutine(routine);
                        }
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        internal static void RunUpdates(bool late)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                MethodInfo m = late ? mb.m_messages.LateUpdate : mb.m_messages.Update;
                if (m != null && mb.m_started && mb.m_enableCalled && !mb.m_destroyed)
                {
                    Call(mb, m);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, double>(obj, Engine.s_time + delay));
        }

        /// <summary>End of frame: destroys what is due, including what OnDestroy handlers queue meanwhile.</summary>
        internal static void ProcessDestroyQueue()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<Object> due = new List<Object>();
                s_destroyQueue.RemoveAll(e =>
                {
                    if (e.Value <= Engine.s_time + Engine.Epsilon)
                    {
                        due.Add(e.Key);
                        return true;
                    }
                    return false;
                });
                if (due.Count == 0)
                {
                    break;
                }
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
            }
            s_behaviours.RemoveAll(b => b.m_destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed || s_destroying.Contains(obj))
            {
                return;
            }
            if (ResourceLoader.IsAsset(obj))
            {
                Debug.LogError("Can't destroy " + obj.name + ": it is a loaded asset");
                return;
            }
            s_destroying.Add(obj);
            try
            {
                switch (obj)
                {
                    case GameObject go:
                        DestroyGameObject(go);
                        break;
                    case Component c:
                        DestroyComponent(c);
                        break;
                    case ScriptableObject so:
                        Messages m = Messages.For(so.GetType());
                        if (so.m_enableCalled)
                        {
                            so.m_enableCalled = false;
                            Call(so, m.OnDisable);
                        }
                        Call(so, m.OnDestroy);
                        so.m_destroyed = true;
                        break;
                    default:
                        obj.m_destroyed = true;
                        break;
                }
            }
            finally
            {
                s_destroying.Remove(obj);
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (IsActiveLive(go))
            {
                Deactivate(go);
            }
            SendDestroy(go);
            Transform t = go.transform;
            if (t.m_parent != null)
            {
                t.m_parent.m_children.Remove(t);
                t.m_parent = null;
            }
            else
            {
                go.m_scene?.roots.Remove(go);
            }
            MarkDestroyed(go);
        }

        private static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_awakened && !c.m_destroyed)
                {
                    Guard(c.OnStubDestroy, c);
                    if (c is MonoBehaviour mb)
                    {
                        Call(mb, mb.m_messages.OnDestroy);
                    }
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                SendDestroy(child.gameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_destroyed = true;
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                }
            }
            foreach (Transform child in go.transform.m_children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        /// <summary>
        /// Unity refuses to destroy a Transform and logs an error, but this stub has no such check,
        /// so it removes a Transform from its object's component list like any other component.
        /// </summary>
        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Disable(b);
            }
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
            }
            if (c.m_awakened)
            {
                Guard(c.OnStubDestroy, c);
                if (c is MonoBehaviour mb2)
                {
                    Call(mb2, mb2.m_messages.OnDestroy);
                }
            }
            c.m_gameObject?.m_components.Remove(c);
            c.m_destroyed = true;
        }

        internal static void Clear()
        {
            s_destroyQueue.Clear();
            s_behaviours.Clear();
            s_destroying.Clear();
        }

        /// <summary>Calls a message; an exception is logged like Unity does and the loop goes on.</summary>
        internal static object Call(Object target, MethodInfo method, object[] args = null)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
                return null;
            }
        }

        internal static void Guard(Action action, Object context)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e, context);
            }
        }

        /// <summary>Raises an event handler by handler, logging exceptions.</summary>
        internal static void Raise(Action handlers)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Action h in handlers.GetInvocationList())
            {
                Guard(h, null);
            }
        }

        internal static void Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate h in handlers.GetInvocationList())
            {
                try
                {
                    h.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        /// <summary>Calls the method of that name (no parameter, or one that takes value) on the script, if it has one.</summary>
        internal static bool SendMessage(MonoBehaviour mb, string methodName, object value)
        {
            MethodInfo withArg = null;
            MethodInfo noArg = null;
            foreach (MethodInfo m in Messages.Named(mb.GetType(), methodName))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0)
                {
                    noArg ??= m;
                }
                else if (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))
                {
                    withArg ??= m;
                }
            }
            if (withArg != null && (value != null || noArg == null))
            {
                Call(mb, withArg, new[] { value });
                return true;
            }
            if (noArg != null)
            {
                Call(mb, noArg);
                return true;
            }
            return false;
        }
    }

    /// <summary>The lifecycle messages a script type has, found once by reflection (any access, inherited).</summary>
    internal sealed class Messages
    {
        private static readonly Dictionary<Type, Messages> s_cache = new Dictionary<Type, Messages>();

        internal MethodInfo Awake;
        internal MethodInfo OnEnable;
        internal MethodInfo Start;
        internal MethodInfo Update;
        internal MethodInfo LateUpdate;
        internal MethodInfo OnDisable;
        internal MethodInfo OnDestroy;

        internal static Messages For(Type type)
        {
            lock (s_cache)
            {
                if (!s_cache.TryGetValue(type, out Messages m))
                {
                    m = new Messages
                    {
                        Awake = Find(type, "Awake"),
                        OnEnable = Find(type, "OnEnable"),
                        Start = Find(type, "Start"),
                        Update = Find(type, "Update"),
                        LateUpdate = Find(type, "LateUpdate"),
                        OnDisable = Find(type, "OnDisable"),
                        OnDestroy = Find(type, "OnDestroy"),
                    };
                    s_cache[type] = m;
                }
                return m;
            }
        }

        private static readonly Dictionary<(Type, string), List<MethodInfo>> s_named = new Dictionary<(Type, string), List<MethodInfo>>();

        /// <summary>Instance methods of that name with at most one parameter, most derived first.</summary>
        internal static List<MethodInfo> Named(Type type, string name)
        {
            lock (s_named)
            {
                if (!s_named.TryGetValue((type, name), out List<MethodInfo> list))
                {
                    list = new List<MethodInfo>();
                    for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                    {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                            {
                                list.Add(m);
                            }
                        }
                    }
                    s_named[(type, name)] = list;
                }
                return list;
            }
        }

        /// <summary>A parameterless instance method of that name declared by a script class (not by the stand-in bases).</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }
    }
}
