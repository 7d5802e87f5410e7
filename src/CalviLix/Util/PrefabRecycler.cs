using System.Collections.Generic;
using UnityEngine;

namespace CalviLix.Util
{
    /// <summary>
    /// Spawns copies of a Resources prefab and takes them back for reuse instead of destroying
    /// them. At most capacity idle copies are kept; the rest are destroyed when recycled.
    /// </summary>
    public class PrefabRecycler<T> where T : Component
    {
        private readonly string m_path;
        private readonly int m_capacity;
        private GameObject m_prefab;
        private readonly List<T> m_idle = new List<T>();
        private readonly List<T> m_spawned = new List<T>();

        public PrefabRecycler(string resourcesPath, int capacity)
        {
            m_path = resourcesPath;
            m_capacity = capacity;
        }

        /// <summary>
        /// Reuses an idle copy when there is one, else makes a new one; it comes back active at
        /// the given position.
        /// </summary>
        public T SpawnPrefabAt(Vector3 position)
        {
            T instance = null;
            // Idle copies may have gone with their scene.
            while (instance == null && m_idle.Count > 0)
            {
                instance = m_idle[m_idle.Count - 1];
                m_idle.RemoveAt(m_idle.Count - 1);
            }

            if (instance == null)
            {
                if (m_prefab == null)
                {
                    m_prefab = Resources.Load<GameObject>(m_path);
                }
                m_spawned.RemoveAll(x => x == null);
                instance = Object.Instantiate(m_prefab).GetComponent<T>();
                m_spawned.Add(instance);
            }

            instance.transform.position = position;
            instance.gameObject.SetActive(true);
            return instance;
        }

        /// <summary>
        /// Hides the copy until it is spawned again.
        /// </summary>
        public void Recycle(T instance)
        {
            if (instance == null || m_idle.Contains(instance)) return;

            if (m_idle.Count >= m_capacity)
            {
                m_spawned.Remove(instance);
                Object.Destroy(instance.gameObject);
                return;
            }
            instance.gameObject.SetActive(false);
            m_idle.Add(instance);
        }

        /// <summary>
        /// Destroys every copy made, idle or in use.
        /// </summary>
        public void Clear()
        {
            foreach (T instance in m_spawned)
            {
                if (instance != null) Object.Destroy(instance.gameObject);
            }
            m_spawned.Clear();
            m_idle.Clear();
        }
    }
}
