using UnityEngine;

namespace CalviLix.LevelGeneration.DataObjects
{
    /// <summary>
    /// Cardinal Directions on a Map (inspired by compass directions)
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// Opposites pair by value (North 0 and South 1, East 2 and West 3), so d ^ 1 gives the
        /// opposite, but adding 1 does not turn clockwise.
        /// </summary>
        North, //TOP
        South, //BOTTOM
        East,  //RIGHT
        West,  //LEFT
    }

    /// <summary>
    /// Tags Determine the Purpose of a RoomObject
    /// </summary>
    public enum RoomTag
    {
        Room,   // A General Room (uses WallXXX queries to break into further detail)
        Doorway,    // A Room Exit for NPCs/Enemies
        Wall,   // A Room Wall
        Floor,  // A Room Floor
        Unwalkable,     // Unwalkable within this room
        Trigger,
        EnemySpawnZone,
        PlayerSpawnZone
    }
}
