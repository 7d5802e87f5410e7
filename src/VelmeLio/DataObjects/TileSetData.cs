using VelmeLio.ExplorationGame;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.DataObjects
{
	[CreateAssetMenu(fileName = "newTileSet", menuName = "VelmeLio/Tile Set")]
	public class TileSetData : ClayScriptableObject
	{
		[Serializable]
		public class TileDataObject
		{
			public Tile.DrawableType type;
			public GameObject prefab;
			[Tooltip("weight is the number of instances exists in the final tile table for randomization")]
			public int weight = 1;
		}

		private const string TILESET_DATA_FOLDER = "Data/Environment/";
		private const string TILESET_FOLDER = "Environment/";
		private const string BASE = "Prefabs/Environment/";
		private const string WALL = "Wall";
		private const string PILLA = "Pillar";
		private const string FLOOR = "Floor";
		private const string CORNER_CAVE = "CornerConcave";
		private const string CORNER_CVEX = "CornerConvex";
		private const string CORNER_SHARP = "CornerSharp";

		public List<TileDataObject> tiles;
		/// <summary>
		/// Each prefab appears weight times, so uniform picks follow the weights. For example,
		/// weights 3 and 1 give 75% and 25%.
		/// </summary>
		private Dictionary<Tile.DrawableType, List<GameObject>> m_tiles = new Dictionary<Tile.DrawableType, List<GameObject>>();

		internal static TileSetData RandomTilesetData()
		{
			var data = Resources.LoadAll<TileSetData>(TILESET_DATA_FOLDER);
			// Returns a copy so that runtime changes do not touch the asset. This fails if no
			// tilesets exist in the folder.
			return Instantiate(data[UnityEngine.Random.Range(0, data.Length)]);
		}

		/// <summary> Load the tileset</summary>
		internal void Load()
		{
			foreach (TileDataObject o in tiles)
			{
				if (!m_tiles.ContainsKey(o.type))
				{
					m_tiles.Add(o.type, new List<GameObject>());
				}

				for (int i = 0; i < o.weight; i++)
				{
					m_tiles[o.type].Add(o.prefab);
				}
			}
		}

		/// <summary>
		/// Return a new Tile.Data associated with a random prefab from this tileset associated with the DrawableType
		/// </summary>
		/// <param name="type">Drawable Type</param>
		/// <returns>New Tile.Data with randomized prefab</returns>
		internal Tile.Data GetRandomTile(Tile.DrawableType type)
		{
			if(!m_tiles.ContainsKey(type) || m_tiles[type].Count == 0)
			{
				// Returns null for a type with no tiles, or with only weight 0; callers must handle it.
				return null;
			}
			List<GameObject> list = m_tiles[type];
			int index = UnityEngine.Random.Range(0, list.Count);
			GameObject prefab = list[index];
			return new Tile.Data(type, prefab);
			
		}
	}
}
