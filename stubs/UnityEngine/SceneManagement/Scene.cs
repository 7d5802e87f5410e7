// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): a handle on a loaded (or once loaded) scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unity's Scene also has buildIndex, path, rootCount and IsValid; this stub has none of them,
    /// though SceneData keeps a buildIndex.
    /// </summary>
    public struct Scene
    {
        internal readonly SceneData m_data;

        internal Scene(SceneData data)
        {
            m_data = data;
        }

        public string name => m_data?.name;

        public bool isLoaded => m_data != null && m_data.loaded;

        public int handle => m_data != null ? m_data.handle : 0;

        public GameObject[] GetRootGameObjects() => m_data != null ? m_data.roots.ToArray() : new GameObject[0];

        public static bool operator ==(Scene a, Scene b) => a.m_data == b.m_data;

        public static bool operator !=(Scene a, Scene b) => a.m_data != b.m_data;

        public override bool Equals(object other) => other is Scene s && s.m_data == m_data;

        public override int GetHashCode() => handle;

        public override string ToString() => name ?? "(invalid scene)";
    }

    /// <summary>A scene's state: name, loaded flag and root objects in order.</summary>
    internal sealed class SceneData
    {
        private static int s_nextHandle;

        internal readonly string name;
        internal readonly int handle = ++s_nextHandle;
        internal readonly int buildIndex;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool loaded = true;

        internal SceneData(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }
    }
}
