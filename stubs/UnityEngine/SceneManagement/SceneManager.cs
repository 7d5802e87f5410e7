// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes are builders registered by the host, loaded at the next frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        private static readonly List<string> s_order = new List<string>();
        private static readonly List<SceneData> s_loaded = new List<SceneData>();
        private static readonly List<Action> s_pending = new List<Action>();
        private static SceneData s_active;
        private static SceneData s_dontDestroy = new SceneData("DontDestroyOnLoad", -1);
        internal static SceneData s_building;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>Stub-only: the builder makes the scene's objects (their Awake/OnEnable run after it returns).</summary>
        public static void RegisterScene(string name, Action builder)
        {
            s_builders[name] = builder;
            if (!s_order.Contains(name))
            {
                s_order.Add(name);
            }
        }

        /// <summary>Stub-only: the scene that holds DontDestroyOnLoad objects.</summary>
        public static Scene dontDestroyOnLoadScene => new Scene(s_dontDestroy);

        public static int sceneCount
        {
            get
            {
                EnsureScene();
                return s_loaded.Count;
            }
        }

        public static Scene GetSceneAt(int index)
        {
            EnsureScene();
            return new Scene(s_loaded[index]);
        }

        public static Scene GetActiveScene() => new Scene(EnsureScene());

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_data == null || !s_loaded.Contains(scene.m_data))
            {
                return false;
            }
            SceneData old = s_active;
            s_active = scene.m_data;
            if (old != s_active)
            {
                Lifecycle.Raise(activeSceneChanged, new Scene(old), scene);
            }
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData d in s_loaded)
            {
                if (d.name == name)
                {
                    return new Scene(d);
                }
            }
            return default(Scene);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);

        /// <summary>Takes effect at the next frame; an unknown name logs an error and returns null.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneName == null || !s_builders.TryGetValue(sceneName, out Action builder))
            {
                Debug.LogError("No scene named " + sceneName);
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            // A queued load runs whole at the start of the next frame, from the builder through
            // sceneLoaded, so the operation is done after one frame, while a Unity async load can
            // take several frames.
            s_pending.Add(() => Load(sceneName, builder, mode, op));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        /// <summary>
        /// Unity refuses to unload the last loaded scene; this stub unloads it all the same,
        /// leaving no loaded scene until the next GetActiveScene or sceneCount call makes an
        /// Untitled one.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData d = scene.m_data;
            AsyncOperation op = new AsyncOperation();
            s_pending.Add(() =>
            {
                if (s_loaded.Contains(d))
                {
                    Unload(d);
                }
                op.Complete();
            });
            return op;
        }

        /// <summary>Where a new root object goes: the scene being built, else the active scene.</summary>
        internal static SceneData TargetScene => s_building ?? EnsureScene();

        /// <summary>
        /// Unity always has an active scene; this stub creates it lazily, reusing the first loaded
        /// scene or else making an empty one named Untitled with build index -1.
        /// </summary>
        private static SceneData EnsureScene()
        {
            if (s_active == null)
            {
                s_active = s_loaded.Count > 0 ? s_loaded[0] : new SceneData("Untitled", -1);
                if (!s_loaded.Contains(s_active))
                {
                    s_loaded.Add(s_active);
                }
            }
            return s_active;
        }

        /// <summary>At the start of a frame: the loads and unloads asked for before it.</summary>
        internal static void ProcessPending()
        {
            Action[] ops = s_pending.ToArray();
            s_pending.Clear();
            foreach (Action op in ops)
            {
                op();
            }
        }

        private static void Load(string name, Action builder, LoadSceneMode mode, AsyncOperation op)
        {
            SceneData old = s_active;
            // The build index is the scene's place in registration order, where Unity takes it
            // from the build settings.
            SceneData data = new SceneData(name, s_order.IndexOf(name));
            s_loaded.Add(data);
            if (mode == LoadSceneMode.Single)
            {
                s_active = data;
                foreach (SceneData d in s_loaded.ToArray())
                {
                    if (d != data)
                    {
                        Unload(d);
                    }
                }
            }
            s_building = data;
            builder?.Invoke();
            s_building = null;
            foreach (GameObject go in data.roots.ToArray())
            {
                Lifecycle.Activate(go);
            }
            Lifecycle.Raise(sceneLoaded, new Scene(data), mode);
            if (old != s_active)
            {
                Lifecycle.Raise(activeSceneChanged, new Scene(old), new Scene(s_active));
            }
            op.Complete();
        }

        private static void Unload(SceneData d)
        {
            foreach (GameObject go in d.roots.ToArray())
            {
                Lifecycle.DestroyNow(go);
            }
            d.roots.Clear();
            d.loaded = false;
            s_loaded.Remove(d);
            if (s_active == d)
            {
                s_active = s_loaded.Count > 0 ? s_loaded[0] : null;
            }
            Lifecycle.Raise(sceneUnloaded, new Scene(d));
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if (go.m_isAsset || go.m_scene == s_dontDestroy)
            {
                return;
            }
            go.m_scene?.roots.Remove(go);
            go.m_scene = s_dontDestroy;
            s_dontDestroy.roots.Add(go);
            Lifecycle.Activate(go);
        }

        /// <summary>Every object of the loaded scenes, then DontDestroyOnLoad, depth first; only active ones if asked.</summary>
        internal static IEnumerable<GameObject> AllLiveObjects(bool activeOnly)
        {
            List<SceneData> scenes = new List<SceneData>(s_loaded) { s_dontDestroy };
            foreach (SceneData d in scenes)
            {
                foreach (GameObject root in d.roots.ToArray())
                {
                    foreach (GameObject go in Walk(root, activeOnly))
                    {
                        yield return go;
                    }
                }
            }
        }

        private static IEnumerable<GameObject> Walk(GameObject go, bool activeOnly)
        {
            if (go.m_destroyed || (activeOnly && !go.m_activeSelf))
            {
                yield break;
            }
            yield return go;
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                foreach (GameObject g in Walk(child.gameObject, activeOnly))
                {
                    yield return g;
                }
            }
        }

        /// <summary>For Engine.Reset: destroys every object and forgets every scene and scene event handler.</summary>
        internal static void ResetAll()
        {
            s_pending.Clear();
            s_building = null;
            List<SceneData> scenes = new List<SceneData>(s_loaded) { s_dontDestroy };
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (SceneData d in scenes)
                {
                    foreach (GameObject go in d.roots.ToArray())
                    {
                        any = true;
                        Lifecycle.DestroyNow(go);
                    }
                }
                if (!any)
                {
                    break;
                }
            }
            foreach (SceneData d in scenes)
            {
                d.loaded = false;
            }
            s_loaded.Clear();
            s_active = null;
            s_dontDestroy = new SceneData("DontDestroyOnLoad", -1);
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
