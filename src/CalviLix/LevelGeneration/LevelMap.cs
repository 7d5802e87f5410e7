using System.Collections.Generic;

using CalviLix.LevelGeneration.DataObjects;
using UnityEngine;
using VelmeLio.DataObjects;

namespace CalviLix.LevelGeneration
{
    /// <summary>
    /// The generated level as a grid of tiles, Width by Heigth, built by its layers in order. Cells
    /// off the grid read as walls.
    /// </summary>
    public class LevelMap
    {
        public class Tile
        {
            public TileType TileType { get; set; }
            /// <summary>
            /// Null draws the tile with the level's tile set.
            /// </summary>
            public TileSetData TileSet { get; set; }

            public Tile(TileType type)
            {
                TileType = type;
            }
        }

        private Tile[,] m_tiles = new Tile[0, 0];
        private List<LevelLayer> m_layers = new List<LevelLayer>();
        private SpawnZone m_playerSpawnZone = new SpawnZone();
        private SpawnZone m_randomRoomSpawnZone = new SpawnZone();

        public LevelMap(LayerParameters[] parameters)
        {
            // Each layer is added as soon as it is built, so later layers find the earlier ones.
            foreach (LayerParameters layerParameters in parameters)
            {
                m_layers.Add(layerParameters.ConstructLayer(this));
            }
        }

        public int Width => m_tiles.GetLength(0);

        public int Heigth => m_tiles.GetLength(1);

        /// <summary>
        /// Where the player may start.
        /// </summary>
        public SpawnZone PlayerSpawnZone => m_playerSpawnZone;

        /// <summary>
        /// Free room cells away from the player's start, for monsters or a start when the player
        /// zone is empty.
        /// </summary>
        public SpawnZone RandomRoomSpawnZone => m_randomRoomSpawnZone;

        public Tile GetTile(Vector2Int position) => GetTile(position.x, position.y);

        /// <summary>
        /// Off the grid a new Wall tile is returned, so changing it changes nothing.
        /// </summary>
        public Tile GetTile(int x, int y)
        {
            if (x < 0 || y < 0 || x >= Width || y >= Heigth)
            {
                return new Tile(TileType.Wall);
            }
            return m_tiles[x, y];
        }

        public T GetFirstLayerOfType<T>() where T : LevelLayer
        {
            foreach (LevelLayer layer in m_layers)
            {
                if (layer is T found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Starts the grid over at the given size, all walls.
        /// </summary>
        internal void Reset(int width, int heigth)
        {
            m_tiles = new Tile[width, heigth];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < heigth; y++)
                {
                    m_tiles[x, y] = new Tile(TileType.Wall);
                }
            }
        }
    }
}
