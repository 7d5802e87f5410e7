// Stand-in internals (Unity engine): Unity's serialization rules (which fields are serialized, their defaults, deep copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // [Serializable] and [NonSerialized] are what Unity's rules look at.

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Nested serializable objects are left null once depth passes this value, a lower cut-off
        /// than Unity's limit of 10 levels.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly s_stubs = typeof(Object).Assembly;

        /// <summary>Serialized fields, base class first: public or [SerializeField] ones of a serializable type
        /// (in stand-in classes every field, as native components keep all their state), not static/readonly/[NonSerialized].</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            lock (s_fields)
            {
                if (s_fields.TryGetValue(type, out FieldInfo[] cached))
                {
                    return cached;
                }
                List<Type> chain = new List<Type>();
                for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                List<FieldInfo> list = new List<FieldInfo>();
                foreach (Type t in chain)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                        {
                            continue;
                        }
                        if ((f.IsPublic || t.Assembly == s_stubs || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        {
                            list.Add(f);
                        }
                    }
                }
                FieldInfo[] result = list.ToArray();
                s_fields[type] = result;
                return result;
            }
        }

        private static bool IsCoreBase(Type t) =>
            t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject);

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray || IsList(t))
            {
                Type e = ElementType(t);
                return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && IsSerializable(e);
            }
            // Interface and abstract field types are never serialized here; Unity can hold them in
            // fields marked [SerializeReference], an attribute this stub does not check.
            if (t.IsInterface || t.IsAbstract || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)
                || (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)))
            {
                return false;
            }
            bool marked = (t.Attributes & TypeAttributes.Serializable) != 0;
            return t.IsValueType ? marked || t.Assembly == s_stubs : marked;
        }

        internal static object Create(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>What Unity gives a missing serialized value: "", an empty array or list, a new serializable object.</summary>
        internal static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string))
            {
                return string.Empty;
            }
            if (t.IsArray)
            {
                return Array.CreateInstance(t.GetElementType(), 0);
            }
            if (IsList(t))
            {
                return Activator.CreateInstance(t);
            }
            if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || depth > MaxDepth || !IsSerializable(t))
            {
                return null;
            }
            object obj = Create(t);
            FillDefaults(obj, depth + 1);
            return obj;
        }

        /// <summary>Replaces null serialized fields by their Unity defaults.</summary>
        internal static void FillDefaults(object obj, int depth = 0)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (f.GetValue(obj) == null)
                {
                    object value = DefaultFor(f.FieldType, depth);
                    if (value != null)
                    {
                        f.SetValue(obj, value);
                    }
                }
            }
        }

        /// <summary>Copies serialized fields deeply; Object references found in map are replaced by their copies.</summary>
        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth));
            }
        }

        private static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return DefaultFor(declared, depth);
            }
            if (value is Object o)
            {
                return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string)
            {
                return value;
            }
            if (value is Array array)
            {
                Type e = t.GetElementType();
                Array copy = Array.CreateInstance(e, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), e, map, depth + 1), i);
                }
                return copy;
            }
            if (IsList(t))
            {
                Type e = ElementType(t);
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, e, map, depth + 1));
                }
                return copy;
            }
            if (depth > MaxDepth)
            {
                return null;
            }
            object clone = Create(t);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }
}
