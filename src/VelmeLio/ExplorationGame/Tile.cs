/*
 * Describes one map tile by its tile data, grid position and Y rotation, and spawns its prefab
 * when Draw is called. Grid coordinates map to world X and Z at height 0, so position (3, 5)
 * becomes (3, 0, 5). A static cache hands out one Set per TileSetData, and a Set asks its data for
 * a random tile Data of a given DrawableType. Data pairs a type with a prefab and a map character:
 * '_' for floor and '#' for every other type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.DataObjects;

namespace VelmeLio.ExplorationGame
{
    public class Tile
    {
        public enum DrawableType
        {
            Floor, Wall, WallSec, Pillar, CornerConcave, CornerConvex, CornerSharp
        }

        private GameObject m_go;
        public GameObject GameObject
        {
            get { return m_go; }
        }
        private Vector3 m_position;
        private Vector3 m_rotation;
        private Data m_data;

        /// <summary>
        /// Shared by every caller for the life of the program. Keys are the TileSetData objects
        /// themselves.
        /// </summary>
        private static Dictionary<VelmeLio.DataObjects.TileSetData, Set> m_sets = new Dictionary<TileSetData, Set>();

        public Tile( Data data, Vector2Int position, float rotation )
        {
            m_data = data;
            m_position = new Vector3( position.x, 0f, position.y );
            m_rotation = new Vector3( 0f, rotation, 0f );
        }

        /// <summary>
        /// The first call for a given data object creates and caches a Set, which loads that data;
        /// later calls return the cached Set.
        /// </summary>
        public static Set FetchSet( TileSetData tileSetData )
        {
            if ( m_sets.ContainsKey( tileSetData ) )
            {
                return m_sets[tileSetData];
            }

            var set = new Set( tileSetData );
            m_sets.Add( tileSetData, set );
            return set;
        }

        public void Draw( Transform parent = null )
        {
            // A tile with no prefab, such as Data.NULL, draws nothing, and GameObject stays null.
            if ( m_data.Prefab != null )
            {
                m_go = LevelLoader.Spawn( m_data.Prefab );
                m_go.transform.position = m_position;
                m_go.transform.Rotate( m_rotation );

                if ( parent != null )
                {
                    // Parented after placement; assigning transform.parent keeps the world
                    // position and rotation already set.
                    m_go.transform.parent = parent;
                }
            }
        }

        public class Set
        {
            #region Constants
            private const string BASE = "Prefabs/Tilesets/";
            private const string WALL = "Wall";
            private const string PILLA = "Pillar";
            private const string FLOOR = "Floor";
            private const string CORNER_CAVE = "CornerConcave";
            private const string CORNER_CVEX = "CornerConvex";
            private const string CORNER_SHARP = "CornerSharp";
            #endregion

            private TileSetData m_data;

            public Set( TileSetData data )
            {
                m_data = data;
                // A failed Load is logged rather than thrown, so FetchSet still caches the Set.
                try
                {
                    m_data.Load();
                }
                catch ( Exception e )
                {
                    Debug.LogException( e );
                }
            }

            public Data GetRandomTile( DrawableType type )
            {
                return m_data.GetRandomTile( type );
            }
        }

        public class Data
        {
            #region Constants
            public const char WALL = '#';
            public const char FLOOR = '_';
            #endregion
            public char Character;
            public DrawableType Type;
            public GameObject Prefab;

            public Data( DrawableType type, GameObject prefab )
            {
                if ( type == DrawableType.Floor )
                {
                    Character = FLOOR;
                }
                else
                {
                    Character = WALL;
                }
                Type = type;
                Prefab = prefab;
            }

            /// <summary>
            /// Shared wall entry with no prefab, which Draw skips.
            /// </summary>
            public static readonly Data NULL = new Data( DrawableType.Wall, null );
        }
    }
}
