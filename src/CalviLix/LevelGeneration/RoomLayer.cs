using System.Collections.Generic;

using CalviLix.LevelGeneration.DataObjects;
using CalviLix.Util;
using UnityEngine;
using VelmeLio.DataObjects;

namespace CalviLix.LevelGeneration
{
    /// <summary>
    /// Lays out the map: rooms placed apart from each other, carved as floor and joined by
    /// corridors into one connected area; every other cell stays wall. Puts the triggers in the
    /// rooms and fills the map's spawn zones: the player starts in one room, the other rooms are
    /// for monsters.
    /// </summary>
    public class RoomLayer : LevelLayer
    {
        private const string TAG = "RoomLayer";
        // Free cells kept around the rooms: corridors leave a door by up to five cells.
        private const int MARGIN = 7;
        private const float FREE_COST = 1f;
        private const float ROOM_COST = 10f;
        private const float BORDER_COST = 1000f;

        private RoomParameters m_params;
        private List<Room> m_rooms = new List<Room>();
        private Room m_startRoom;
        private HashSet<(Room, Room)> m_links = new HashSet<(Room, Room)>();
        private float[,] m_costMap;
        private HashishMap<TriggerData> m_triggers = new HashishMap<TriggerData>();
        private GameObject m_roomContainer;

        public RoomLayer(LevelMap levelMap, RoomParameters parameters) : base(levelMap)
        {
            m_params = parameters;
            createRooms();
            separateRooms();
            fitMap();
            foreach (Room room in m_rooms)
            {
                carve(room.X, room.Y, room.Width, room.Heigth);
            }
            joinRooms();
            placeTriggersAndZones();
        }

        /// <summary>
        /// The trigger of each cell that has one.
        /// </summary>
        public HashishMap<TriggerData> Triggers => m_triggers;

        public IReadOnlyList<Room> Rooms => m_rooms;

        /// <summary>
        /// Makes an object for each room under "_rooms", with the look of a prepared room that has
        /// one.
        /// </summary>
        public void SpawnRooms()
        {
            DeleteRooms();
            m_roomContainer = new GameObject("_rooms");
            for (int i = 0; i < m_rooms.Count; i++)
            {
                Room room = m_rooms[i];
                GameObject roomObject = new GameObject("Room " + i);
                roomObject.transform.SetParent(m_roomContainer.transform, false);
                roomObject.transform.position = new Vector3(room.X, 0, room.Y);

                PreparedRoom prepared = room as PreparedRoom;
                if (prepared != null && prepared.RoomData.prefab != null)
                {
                    GameObject view = GameObject.Instantiate(prepared.RoomData.prefab);
                    view.transform.SetParent(roomObject.transform, false);
                }
            }
        }

        public void DeleteRooms()
        {
            if (m_roomContainer != null)
            {
                GameObject.Destroy(m_roomContainer);
            }
            m_roomContainer = null;
        }

        internal bool AreJoined(Room a, Room b) => m_links.Contains((a, b));

        /// <summary>
        /// Carves a corridor from one room to the other.
        /// </summary>
        internal void Join(Room a, Room b)
        {
            foreach (Corridor corridor in Corridor.Generate(a, b, m_costMap, 0, 0))
            {
                carve(corridor.X, corridor.Y, corridor.Width, corridor.Heigth);
            }
            m_links.Add((a, b));
            m_links.Add((b, a));
        }

        private void createRooms()
        {
            int count = m_params.GetRoomCount();
            if (m_params.PreparedRooms != null)
            {
                foreach (PreparedRoomData data in m_params.PreparedRooms)
                {
                    m_rooms.Add(new PreparedRoom(data));
                }
            }
            while (m_rooms.Count < Mathf.Max(count, 1))
            {
                m_rooms.Add(new Room(Room.GetRandomPoint(), m_params.GetRoomSize(), m_params.GetRoomSize()));
            }
        }

        private static int gap(Room a, Room b) => Mathf.Max(a.Tolerance, b.Tolerance);

        /// <summary>
        /// Whether the rooms are nearer than their tolerance on both axes.
        /// </summary>
        private static bool tooClose(Room a, Room b)
        {
            int g = gap(a, b);
            return a.X < b.X + b.Width + g && b.X < a.X + a.Width + g
                && a.Y < b.Y + b.Heigth + g && b.Y < a.Y + a.Heigth + g;
        }

        /// <summary>
        /// Each room in turn, from its random point, steps outwards in a random direction until it
        /// keeps its distance from the rooms placed before it.
        /// </summary>
        private void separateRooms()
        {
            for (int i = 1; i < m_rooms.Count; i++)
            {
                Room room = m_rooms[i];
                int startX = room.X, startY = room.Y;
                Vector2 direction = UnityEngine.Random.insideUnitCircle;
                direction = direction.sqrMagnitude > 0.0001f ? direction.normalized : Vector2.right;
                for (int step = 1; tooCloseToPlaced(i); step++)
                {
                    room.X = startX + Mathf.RoundToInt(direction.x * step);
                    room.Y = startY + Mathf.RoundToInt(direction.y * step);
                }
            }
        }

        private bool tooCloseToPlaced(int index)
        {
            for (int i = 0; i < index; i++)
            {
                if (tooClose(m_rooms[i], m_rooms[index]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves the rooms MARGIN cells in from the map's edge and sizes the map and cost map to them.
        /// </summary>
        private void fitMap()
        {
            int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
            foreach (Room room in m_rooms)
            {
                minX = Mathf.Min(minX, room.X);
                minY = Mathf.Min(minY, room.Y);
                maxX = Mathf.Max(maxX, room.X + room.Width);
                maxY = Mathf.Max(maxY, room.Y + room.Heigth);
            }
            foreach (Room room in m_rooms)
            {
                room.X += MARGIN - minX;
                room.Y += MARGIN - minY;
            }
            int width = maxX - minX + 2 * MARGIN;
            int heigth = maxY - minY + 2 * MARGIN;
            Map.Reset(width, heigth);

            // Corridors go round rooms where they can and keep off the map's edge.
            m_costMap = new float[width, heigth];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < heigth; y++)
                {
                    bool border = x < 2 || y < 2 || x >= width - 2 || y >= heigth - 2;
                    m_costMap[x, y] = border ? BORDER_COST : FREE_COST;
                }
            }
            foreach (Room room in m_rooms)
            {
                for (int x = room.X - 1; x <= room.X + room.Width; x++)
                {
                    for (int y = room.Y - 1; y <= room.Y + room.Heigth; y++)
                    {
                        m_costMap[x, y] = ROOM_COST;
                    }
                }
            }
            ULog.Log("Map " + width + "x" + heigth + " with " + m_rooms.Count + " rooms", ULog.Verbose.Debug, TAG);
        }

        /// <summary>
        /// Floors a rectangle, leaving the map's outermost cells walls.
        /// </summary>
        private void carve(int x0, int y0, int width, int heigth)
        {
            int fromX = Mathf.Max(x0, 1), toX = Mathf.Min(x0 + width, Map.Width - 1);
            int fromY = Mathf.Max(y0, 1), toY = Mathf.Min(y0 + heigth, Map.Heigth - 1);
            for (int x = fromX; x < toX; x++)
            {
                for (int y = fromY; y < toY; y++)
                {
                    LevelMap.Tile tile = Map.GetTile(x, y);
                    tile.TileType = TileType.Floor;
                    tile.TileSet = m_params.tileset;
                }
            }
        }

        /// <summary>
        /// Joins the rooms as a tree, each new room to its nearest joined one (Prim).
        /// </summary>
        private void joinRooms()
        {
            m_startRoom = m_rooms[UnityEngine.Random.Range(0, m_rooms.Count)];
            List<Room> joined = new List<Room>() { m_startRoom };
            List<Room> open = new List<Room>(m_rooms);
            open.Remove(m_startRoom);
            while (open.Count > 0)
            {
                Room from = null, to = null;
                int best = int.MaxValue;
                foreach (Room a in joined)
                {
                    foreach (Room b in open)
                    {
                        int d = SquaredDistance(a, b);
                        if (d < best)
                        {
                            best = d;
                            from = a;
                            to = b;
                        }
                    }
                }
                Join(from, to);
                joined.Add(to);
                open.Remove(to);
            }
        }

        internal static int SquaredDistance(Room a, Room b)
        {
            int dx = (2 * a.X + a.Width) - (2 * b.X + b.Width);
            int dy = (2 * a.Y + a.Heigth) - (2 * b.Y + b.Heigth);
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// The start room is the player's zone. The triggers go to the other rooms, whose free cells
        /// make the random room zone. A lone room is split: its left part is the player's.
        /// </summary>
        private void placeTriggersAndZones()
        {
            List<Vector2Int> playerCells = new List<Vector2Int>();
            List<Vector2Int> otherCells = new List<Vector2Int>();
            foreach (Room room in m_rooms)
            {
                for (int x = room.X; x < room.X + room.Width; x++)
                {
                    for (int y = room.Y; y < room.Y + room.Heigth; y++)
                    {
                        bool player = room == m_startRoom && (m_rooms.Count > 1 || x < room.X + room.Width / 2);
                        (player ? playerCells : otherCells).Add(new Vector2Int(x, y));
                    }
                }
            }

            if (m_params.TriggerSpawns != null)
            {
                foreach (RoomParameters.TriggerSpawn spawn in m_params.TriggerSpawns)
                {
                    int count = spawn.GetCount();
                    for (int i = 0; i < count; i++)
                    {
                        int index = UnityEngine.Random.Range(0, otherCells.Count);
                        Vector2Int cell = otherCells[index];
                        otherCells.RemoveAt(index);
                        m_triggers.Add(cell.x, cell.y, spawn.Trigger);
                    }
                }
            }

            foreach (Vector2Int cell in playerCells)
            {
                Map.PlayerSpawnZone.Add(cell);
            }
            foreach (Vector2Int cell in otherCells)
            {
                Map.RandomRoomSpawnZone.Add(cell);
            }
        }
    }
}
