// Stand-in for UnityEngine.Resources (Unity engine): loads assets and prefabs from Resources/<path>.json next to the app, once per path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static string s_rootPath;

        /// <summary>Stub-only: the folder read (AppContext.BaseDirectory + "Resources/" unless set).</summary>
        public static string RootPath
        {
            get => s_rootPath ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            set => s_rootPath = value;
        }

        public static Object Load(string path) => ResourceLoader.Load(path);

        public static Object Load(string path, Type systemTypeInstance) => As(ResourceLoader.Load(path), systemTypeInstance);

        public static T Load<T>(string path) where T : Object => (T)As(ResourceLoader.Load(path), typeof(T));

        /// <summary>Every asset under the folder, subfolders included, that is (or whose prefab has) the type.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            foreach (string p in ResourceLoader.PathsUnder(path))
            {
                Object o = As(ResourceLoader.Load(p), systemTypeInstance);
                if (o != null)
                {
                    found.Add(o);
                }
            }
            return found.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object => Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);

        private static Object As(Object o, Type type)
        {
            if (o == null || type.IsInstanceOfType(o))
            {
                return o;
            }
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        internal static void ClearCache() => ResourceLoader.Clear();
    }
}
