using CalviLix.LevelGeneration.DataObjects;

namespace CalviLix.LevelGeneration
{
    /// <summary>
    /// Carves more paths between the rooms of the room layer before it, which joined them as a
    /// tree: each room also gets a path to its second-nearest room, making loops.
    /// </summary>
    public class PathLayer : LevelLayer
    {
        public PathLayer(LevelMap levelMap) : base(levelMap)
        {
            RoomLayer roomLayer = levelMap.GetFirstLayerOfType<RoomLayer>();
            foreach (Room room in roomLayer.Rooms)
            {
                Room nearest = null, second = null;
                foreach (Room other in roomLayer.Rooms)
                {
                    if (other == room)
                    {
                        continue;
                    }
                    int d = RoomLayer.SquaredDistance(room, other);
                    if (nearest == null || d < RoomLayer.SquaredDistance(room, nearest))
                    {
                        second = nearest;
                        nearest = other;
                    }
                    else if (second == null || d < RoomLayer.SquaredDistance(room, second))
                    {
                        second = other;
                    }
                }
                if (second != null && !roomLayer.AreJoined(room, second))
                {
                    roomLayer.Join(room, second);
                }
            }
        }
    }
}
