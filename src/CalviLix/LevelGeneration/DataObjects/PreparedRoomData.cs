using System;

using UnityEngine;
using VelmeLio.DataObjects;

namespace CalviLix.LevelGeneration.DataObjects {
    /// <summary>
    /// A designed room: its size, its doorways and an optional look that RoomLayer.SpawnRooms places
    /// at the room.
    /// </summary>
    [CreateAssetMenu(fileName = "newPreparedRoom", menuName = "VelmeLio/LevelGeneration/Prepared Room")]
    public class PreparedRoomData : ClayScriptableObject {
        public int SizeX;
        public int SizeY;
        public RoomSection[] doorways;
        public GameObject prefab;

        /// <summary>
        /// A part of the room: localX, localZ from the room's corner, width by depth cells, facing
        /// direction.
        /// </summary>
        [Serializable]
        public class RoomSection {
            public int localX;
            public int localZ;
            public int width;
            public int depth;
            public Direction direction;
        }
    }
}
