using UnityEngine;


namespace CalviLix.LevelGeneration
{
    /// <summary>
    /// Potential types of Cells in grid map
    /// </summary>
    public enum TileType { Wall, Floor, Reserved, InvWall, InvFloor };
}
