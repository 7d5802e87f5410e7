using UnityEngine;

namespace CalviLix.LevelGeneration.DataObjects {
    /// <summary>
    /// A rectangle of floor cells, Width by Heigth from its corner X, Y. Tolerance is the gap kept
    /// free between it and the other rooms.
    /// </summary>
    public class Room {
        public const int TOLERANCE = 4;
        /// <summary>
        /// Rooms start around the origin within this radius and are moved apart afterwards.
        /// </summary>
        public const float SPAWN_RADIUS = 10f;

        public int X;
        public int Y;
        public int Width;
        public int Heigth;
        public int Tolerance;

        public Room(Vector2 pos, int sizeX, int sizeY) {
            X = Mathf.RoundToInt(pos.x);
            Y = Mathf.RoundToInt(pos.y);
            Width = sizeX;
            Heigth = sizeY;
            Tolerance = TOLERANCE;
        }

        public static Vector2 GetRandomPoint() {
            return UnityEngine.Random.insideUnitCircle * SPAWN_RADIUS;
        }

        /// <summary>
        /// A plain room has no doors of its own: the corridor code makes one where needed.
        /// </summary>
        public virtual Door[] GetDoors() {
            return null;
        }
    }
}
