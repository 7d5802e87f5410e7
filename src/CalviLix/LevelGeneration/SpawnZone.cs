using System.Collections.Generic;

using UnityEngine;

namespace CalviLix.LevelGeneration
{
    /// <summary>
    /// A set of map positions to spawn at; each one is handed out once.
    /// </summary>
    public class SpawnZone
    {
        private List<Vector2Int> m_positions = new List<Vector2Int>();
        private HashSet<Vector2Int> m_lookup = new HashSet<Vector2Int>();

        public int Count => m_positions.Count;

        public void Add(Vector2Int position)
        {
            if (m_lookup.Add(position))
            {
                m_positions.Add(position);
            }
        }

        public bool Contains(Vector2Int position) => m_lookup.Contains(position);

        /// <summary>
        /// Takes a random position out of the zone. The zone must not be empty.
        /// </summary>
        public Vector2Int RetrieveRandom()
        {
            int index = UnityEngine.Random.Range(0, m_positions.Count);
            Vector2Int position = m_positions[index];
            // The last entry fills the gap, so removal does not shift the list.
            m_positions[index] = m_positions[m_positions.Count - 1];
            m_positions.RemoveAt(m_positions.Count - 1);
            m_lookup.Remove(position);
            return position;
        }
    }
}
