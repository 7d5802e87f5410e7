/*
 * A Room sized from PreparedRoomData and placed either at Room.GetRandomPoint() or at a given
 * start position. Both constructors give it a tolerance twice Room.TOLERANCE. GetDoors turns the
 * data's doorway sections into Doors for Corridor.Generate: localX and width become X and W, and
 * localZ and depth become Y and H.
 */
using System;

using CalviLix.LevelGeneration.DataObjects;

namespace CalviLix.LevelGeneration.DataObjects {
    public class PreparedRoom : Room
    {
        public PreparedRoomData RoomData;
        public PreparedRoom(PreparedRoomData preparedRoomData) 
        : base(Room.GetRandomPoint(),preparedRoomData.SizeX,preparedRoomData.SizeY){
            RoomData = preparedRoomData;
            Tolerance = Room.TOLERANCE*2;
        }

        public PreparedRoom(PreparedRoomData preparedRoomData,UnityEngine.Vector2 startPosition) 
        : base(startPosition,preparedRoomData.SizeX,preparedRoomData.SizeY) {
            RoomData = preparedRoomData;
            Tolerance = Room.TOLERANCE*2;
        }


        /// <summary>
        /// Null when the data has no doorways, none or an empty array, so the corridor code generates a
        /// door instead.
        /// </summary>
        public override Door[] GetDoors() {
            if(RoomData.doorways == null || RoomData.doorways.Length == 0) {
                return null;
            }
            // New Door objects are built on every call, so editing a returned door leaves RoomData
            // unchanged.
            return Array.ConvertAll<PreparedRoomData.RoomSection,Door>(RoomData.doorways,
                delegate(PreparedRoomData.RoomSection section) {
                    Door door = new Door();
                    door.X = section.localX;
                    door.Y = section.localZ;
                    door.W = section.width;
                    door.H = section.depth;
                    door.D = section.direction;
                    return door;
                });
        }
    }
}
