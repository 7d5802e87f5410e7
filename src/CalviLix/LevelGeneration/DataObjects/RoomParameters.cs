using System;

using UnityEngine;
using VelmeLio.DataObjects;

namespace CalviLix.LevelGeneration.DataObjects {
    /// <summary>
    /// Settings of the room layer (LayerType.Room): how many rooms and how big, the prepared rooms
    /// among them, and the triggers put in the rooms.
    /// </summary>
    [CreateAssetMenu(fileName = "newRoomParameters", menuName = "VelmeLio/LevelGeneration/Room Parameters")]
    public class RoomParameters : LayerParameters {
        /// <summary>
        /// Rooms in all, prepared rooms included.
        /// </summary>
        public int MaxRoomCount = 8;
        public int MinRoomCount = 4;

        /// <summary>
        /// Side lengths of the generated rooms. Below Door.DefaultWidth + 2 they are raised to it.
        /// </summary>
        public int MaxRoomSize = 9;
        public int MinRoomSize = 5;

        public PreparedRoomData[] PreparedRooms;

        /// <summary>
        /// Tile set of the carved floors; null draws them with the level's tile set.
        /// </summary>
        public TileSetData tileset;

        [SerializeField]
        private TriggerSpawn[] m_triggerSpawns;

        public TriggerSpawn[] TriggerSpawns { get { return m_triggerSpawns; } }

        internal int GetRoomCount() {
            return UnityEngine.Random.Range(MinRoomCount, MaxRoomCount + 1);
        }

        internal int GetRoomSize() {
            int min = Mathf.Max(MinRoomSize, Door.DefaultWidth + 2);
            return UnityEngine.Random.Range(min, Mathf.Max(min, MaxRoomSize) + 1);
        }

        [Serializable]
        public class TriggerSpawn {
            [SerializeField]
            private TriggerData m_trigger;
            [SerializeField]
            private int m_minCount = 1;
            [SerializeField]
            private int m_maxCount = 1;

            public TriggerData Trigger { get { return m_trigger; } }

            internal int GetCount() {
                return UnityEngine.Random.Range(m_minCount, Mathf.Max(m_minCount, m_maxCount) + 1);
            }
        }

        public override LevelLayer ConstructLayer(LevelMap levelMap) {
            return new RoomLayer(levelMap, this);
        }
    }
}
