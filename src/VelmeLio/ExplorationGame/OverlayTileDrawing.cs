using System.Collections.Generic;
using CalviLix.Util;
using UnityEngine;

namespace VelmeLio.ExplorationGame
{
    /// <summary>
    /// Draws coloured quads over cells. Callers keep sets of them (cursor, path, targets, ...);
    /// each set draws at most one quad a cell and lives under the level object, so it goes
    /// with its level.
    /// </summary>
    public class OverlayTileDrawing : Singleton<OverlayTileDrawing>
    {
        private const string TILE_PREFAB = "Prefabs/OverlayTile";
        /// <summary>
        /// Height above the cell's floor, so the quad is drawn over it.
        /// </summary>
        public float height = 0.02f;
        private GameObject m_tilePrefab;

        public OverlayTile.Set CreateOverlayTileSet()
        {
            return new OverlayTile.Set();
        }

        private GameObject createTileObject(Transform parent)
        {
            if (m_tilePrefab == null) m_tilePrefab = Resources.Load<GameObject>(TILE_PREFAB);
            return Instantiate(m_tilePrefab, parent);

        }

        /// <summary>
        /// One quad on one cell.
        /// </summary>
        public class OverlayTile
        {
            private readonly GameObject m_object;

            private OverlayTile(GameObject obj)
            {
                m_object = obj;
            }

            private bool IsAlive => m_object != null;

            private void place(Cell cell, Color color, float height, int layer)
            {
                m_object.name = "OverlayTile " + cell.Position.x + "," + cell.Position.y;
                m_object.transform.position = cell.WorldPosition + Vector3.up * height;
                if (layer >= 0) m_object.layer = layer;
                Renderer renderer = m_object.GetComponentInChildren<Renderer>();
                if (renderer != null) renderer.material.SetColor("_Color", color);
            }

            private void destroy()
            {
                if (IsAlive) Object.Destroy(m_object);
            }

            /// <summary>
            /// Quads keyed by cell position. Hidden while not enabled; drawing goes on meanwhile.
            /// </summary>
            public class Set
            {
                private readonly Dictionary<Vector2Int, OverlayTile> m_tiles = new Dictionary<Vector2Int, OverlayTile>();
                private GameObject m_root;
                private bool m_enabled = true;
                private int m_layer = -1;

                internal Set()
                {
                }

                public bool enabled
                {
                    get { return m_enabled; }
                    set
                    {
                        m_enabled = value;
                        if (m_root != null) m_root.SetActive(value);
                    }
                }

                /// <summary>
                /// Puts the set's quads on that layer (a negative layer, as NameToLayer gives for
                /// an unknown name, is ignored).
                /// </summary>
                public void setLayer(int layer)
                {
                    if (layer < 0) return;
                    m_layer = layer;
                    if (m_root == null) return;
                    m_root.layer = layer;
                    foreach (OverlayTile tile in m_tiles.Values)
                    {
                        if (tile.IsAlive) tile.m_object.layer = layer;
                    }
                }

                /// <summary>
                /// Draws the cell in that colour, replacing the colour it had in this set.
                /// </summary>
                public void Draw(Cell cell, Color color)
                {
                    if (cell == null) return;
                    Transform root = getRoot();
                    // The drawing is looked up each time: sets outlive it when the game resets.
                    OverlayTileDrawing drawing = Instance;
                    OverlayTile tile;
                    if (!m_tiles.TryGetValue(cell.Position, out tile) || !tile.IsAlive)
                    {
                        tile = new OverlayTile(drawing.createTileObject(root));
                        m_tiles[cell.Position] = tile;
                    }
                    tile.place(cell, color, drawing.height, m_layer);
                }

                public void ClearOverlayTile(Cell cell)
                {
                    if (cell == null) return;
                    OverlayTile tile;
                    if (m_tiles.TryGetValue(cell.Position, out tile))
                    {
                        tile.destroy();
                        m_tiles.Remove(cell.Position);
                    }
                }

                public void ClearAll()
                {
                    foreach (OverlayTile tile in m_tiles.Values)
                    {
                        tile.destroy();
                    }
                    m_tiles.Clear();
                }

                /// <summary>
                /// The holder of the quads; made again when its level is gone, with the quads.
                /// </summary>
                private Transform getRoot()
                {
                    if (m_root == null)
                    {
                        m_tiles.Clear();
                        m_root = new GameObject("OverlayTileSet");
                        m_root.transform.SetParent(Scripts.LevelLoader.LevelObject, false);
                        if (m_layer >= 0) m_root.layer = m_layer;
                        m_root.SetActive(m_enabled);
                    }
                    return m_root.transform;
                }
            }
        }
    }
}
