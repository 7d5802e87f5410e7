/*
 * Builds the grid of Cell objects from a LevelMap and places tile pieces on it. The constructor
 * runs loadMap, which first dumps and rewrites the tile types, then creates every cell, attaches
 * triggers from the first RoomLayer, sets the blocked and line-of-sight flags, and picks wall,
 * corner, pillar and floor pieces by looking at the neighbouring tile types. Draw must run before
 * UpdateVisibility, because Draw makes each cell create the GameObject and "fow" effect that
 * UpdateVisibility switches on and off. GetCell returns the shared Cell.NULL for positions off the
 * grid, so callers never read outside the array. Purge removes tiles and destroys each cell's
 * objects.
 */
using CalviLix.LevelGeneration;
using CalviLix.Util;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Scripts;
using System;
using System.Linq;
using UnityEngine;

namespace VelmeLio.ExplorationGame
{
	/// <summary>
	/// The holder and loader class for <see cref="Cell"/> types
	/// </summary>
	public class CellMap
	{
		/// <summary>
		/// Kept so that Size and the clamping in UpdateVisibility can read the map width and
		/// height.
		/// </summary>
		private LevelMap m_mapData;
		private Cell[,] m_cells;
		private Tile.Set m_defaultTileSet;

		/// <summary>
		/// The first Floor or InvFloor cell in scan order, with x in the outer loop and y in the
		/// inner loop: if both (0,3) and (1,0) are floor, (0,3) wins. It stays null if the map has
		/// no floor.
		/// </summary>
		public Cell FirstFloor;

		public CellMap(LevelMap data, TileSetData tileset)
		{
			m_mapData = data;
			m_defaultTileSet = new Tile.Set( tileset );
			// The array is indexed [x, y], with Width along x and Heigth along y.
			m_cells = new Cell[data.Width, data.Heigth];
			// create each and every cell object at init
			// this is required for later referencing adjacent Cells
			loadMap( data );
		}

		private void loadMap(LevelMap mapdata)
		{
			// Triggers are read only from the first RoomLayer, and the lookup below checks for a
			// null trigger map.
			var layer = mapdata.GetFirstLayerOfType<RoomLayer>();
			HashishMap<TriggerData> trigger = layer.Triggers;

			// Builds a debug dump with one text line per x column, where each character is a tile
			// type cast to int. It is logged at Error verbosity.
			string mapString = "map\n";
			// Add reserved Tiles before hand
			for (int x = 0; x < mapdata.Width; x++)
			{
				for (int y = 0; y < mapdata.Heigth; y++)
				{
					Vector2Int position = new Vector2Int( x, y );
					mapString += (int) mapdata.GetTile( position ).TileType;
					// This rewrites the LevelMap itself, so Reserved tiles read as Wall for this
					// loader and for any later reader of the same data.
					if (mapdata.GetTile( position ).TileType == TileType.Reserved)
					{
						mapdata.GetTile( position ).TileType = TileType.Wall;
					}
				}
				mapString += "\n";
			}
			ULog.Log( mapString, CalviLix.Util.ULog.Verbose.Error );

			for (int x = 0; x < mapdata.Width; x++)
			{
				for (int y = 0; y < mapdata.Heigth; y++)
				{
					var pos = new Vector2Int( x, y );
					Cell cell = new Cell( pos );
					// A tile's own tile set takes priority, and the map's default set is used only
					// when none is given.
					var tileset = mapdata.GetTile( pos ).TileSet == null ?
											m_defaultTileSet : Tile.FetchSet( mapdata.GetTile( pos ).TileSet );
					var type = mapdata.GetTile( pos ).TileType;

					if (FirstFloor == null)
					{
						if (type == TileType.InvFloor || type == TileType.Floor)
						{
							FirstFloor = cell;
						}
					}

					// if map contains a trigger at a given position, add it and its object to the new Cell
					if (trigger != null && trigger.TryGetValue( x, y, out TriggerData val ))
					{
						// The trigger's object is created at the cell's world position and
						// attached only if it is non-null, but the trigger is added either way, so
						// it may be linked to a null object.
						CellObject obj = val.GetCellObject( cell.WorldPosition );
						if (obj != null) cell.AddObject( obj );
						cell.AddTrigger( val, obj );
					}

					// Types with no case here get no tiles and keep both flags false, because a
					// new cell starts with an empty property set.
					switch (type)
					{
						case TileType.InvFloor:
							cell.IsBlocked = false;
							cell.IsBlockingLOS = false;
							break;
						// An invisible wall blocks movement but not sight, and gets no drawable
						// tile.
						case TileType.InvWall:
							cell.IsBlocked = true;
							cell.IsBlockingLOS = false;
							break;
						case TileType.Wall:
						case TileType.Reserved:
							cell.IsBlocked = true;
							cell.IsBlockingLOS = true;

							// WalL
							if (mapdata.GetTile( pos + Vector2Int.right ).TileType == TileType.InvWall
							&& mapdata.GetTile( pos + Vector2Int.left ).TileType == TileType.InvWall)
							{
								// A wall with InvWall on both its left and right is part of a
								// horizontal run. It gets a wall face at 0 for a Floor tile above
								// and at 180 for a Floor tile below, so one cell can receive two
								// faces.
								if (mapdata.GetTile( pos + Vector2Int.up ).TileType == TileType.Floor)
								{
									cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.Wall ), 0 );
								}
								if (mapdata.GetTile( pos + Vector2Int.down ).TileType == TileType.Floor)
								{
									cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.Wall ), 180 );
								}
							}
							else if (mapdata.GetTile( pos + Vector2Int.up ).TileType == TileType.InvWall
								&& mapdata.GetTile( pos + Vector2Int.down ).TileType == TileType.InvWall)
							{
								// This is the vertical-run version of the check above: a Floor
								// tile on the right gives a face at 90, and a Floor tile on the
								// left gives a face at 270.
								if (mapdata.GetTile( pos + Vector2Int.right ).TileType == TileType.Floor)
								{
									cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.Wall ), 90 );
								}
								if (mapdata.GetTile( pos + Vector2Int.left ).TileType == TileType.Floor)
								{
									cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.Wall ), 270 );
								}
							}

							// Concave Corner
							if (mapdata.GetTile( pos + Vector2Int.right ).TileType == TileType.InvWall)
							{
								// A concave corner needs two adjacent InvWall sides plus Floor on
								// the diagonal between them. Right and up with Floor at up-right
								// gives 0, and right and down with Floor at down-right gives 90.
								if (mapdata.GetTile( pos + Vector2Int.up ).TileType == TileType.InvWall
									&& mapdata.GetTile( pos + Vector2Int.up + Vector2Int.right ).TileType == TileType.Floor)
								{
									cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.CornerConcave ), 0 );
								}
								if (mapdata.GetTile( pos + Vector2Int.down ).TileType == TileType.InvWall
									&& mapdata.GetTile( pos + Vector2Int.right + Vector2Int.down ).TileType == TileType.Floor)
								{
									cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.CornerConcave ), 90 );
								}
							}
							if (mapdata.GetTile( pos + Vector2Int.left ).TileType == TileType.InvWall)
							{
								// These are the same concave checks for the left side written with
								// explicit coordinates: (x, y+1) is up and (x, y-1) is down,
								// giving 270 and 180.
								if (mapdata.GetTile( new Vector2Int( x, y + 1 ) ).TileType == TileType.InvWall
									&& mapdata.GetTile( new Vector2Int( x - 1, y + 1 ) ).TileType == TileType.Floor)
								{
									cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.CornerConcave ), 270 );
								}
								if (mapdata.GetTile( new Vector2Int( x, y - 1 ) ).TileType == TileType.InvWall
									&& mapdata.GetTile( new Vector2Int( x - 1, y - 1 ) ).TileType == TileType.Floor)
								{
									cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.CornerConcave ), 180 );
								}
							}

							// Convex Corner Piece (X)
							if (mapdata.GetTile( x + 1, y ).TileType == TileType.InvWall)
							{
								// A convex corner has one InvWall on the x axis and one on the y
								// axis, with Floor on both opposite sides. For an InvWall on the
								// right, an InvWall up gives 180 and an InvWall down gives 270.
								if (mapdata.GetTile( x, y + 1 ).TileType == TileType.InvWall
									&& mapdata.GetTile( x - 1, y ).TileType == TileType.Floor
									&& mapdata.GetTile( x, y - 1 ).TileType == TileType.Floor)
								{
									cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.CornerConvex ), 180 );
								}
								else if (mapdata.GetTile( x, y - 1 ).TileType == TileType.InvWall
									&& mapdata.GetTile( x - 1, y ).TileType == TileType.Floor
									&& mapdata.GetTile( x, y + 1 ).TileType == TileType.Floor)
								{
									cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.CornerConvex ), 270 );
								}
							}
							else if (mapdata.GetTile( x - 1, y ).TileType == TileType.InvWall)
							{
								// For an InvWall on the left, an InvWall down gives 0 and an
								// InvWall up gives 90.
								if (mapdata.GetTile( x, y - 1 ).TileType == TileType.InvWall
									&& mapdata.GetTile( x + 1, y ).TileType == TileType.Floor
									&& mapdata.GetTile( x, y + 1 ).TileType == TileType.Floor)
								{
									cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.CornerConvex ), 0 );
								}
								else if (mapdata.GetTile( x, y + 1 ).TileType == TileType.InvWall
									&& mapdata.GetTile( x + 1, y ).TileType == TileType.Floor
									&& mapdata.GetTile( x, y - 1 ).TileType == TileType.Floor)
								{
									cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.CornerConvex ), 90 );
								}
							}


							// Sharp Corners
							if (mapdata.GetTile( x + 1, y ).TileType == TileType.InvWall
								&& mapdata.GetTile( x - 1, y ).TileType == TileType.Floor
								&& mapdata.GetTile( x, y + 1 ).TileType == TileType.Floor
								&& mapdata.GetTile( x, y - 1 ).TileType == TileType.Floor)
							{
								// A sharp corner has exactly one InvWall neighbour and Floor on
								// the other three sides. The rotation follows the InvWall side:
								// right gives 270, left gives 90, up gives 180 and down gives 0.
								cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.CornerSharp ), 270 );
							}

							if (mapdata.GetTile( x + 1, y ).TileType == TileType.Floor
								&& mapdata.GetTile( x - 1, y ).TileType == TileType.InvWall
								&& mapdata.GetTile( x, y + 1 ).TileType == TileType.Floor
								&& mapdata.GetTile( x, y - 1 ).TileType == TileType.Floor)
							{
								cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.CornerSharp ), 90 );
							}

							if (mapdata.GetTile( x + 1, y ).TileType == TileType.Floor
								&& mapdata.GetTile( x - 1, y ).TileType == TileType.Floor
								&& mapdata.GetTile( x, y + 1 ).TileType == TileType.InvWall
								&& mapdata.GetTile( x, y - 1 ).TileType == TileType.Floor)
							{
								cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.CornerSharp ), 180 );
							}

							if (mapdata.GetTile( x + 1, y ).TileType == TileType.Floor
								&& mapdata.GetTile( x - 1, y ).TileType == TileType.Floor
								&& mapdata.GetTile( x, y + 1 ).TileType == TileType.Floor
								&& mapdata.GetTile( x, y - 1 ).TileType == TileType.InvWall)
							{
								cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.CornerSharp ), 0 );
							}

							if (mapdata.GetTile( x + 1, y ).TileType == TileType.Floor
								&& mapdata.GetTile( x - 1, y ).TileType == TileType.Floor
								&& mapdata.GetTile( x, y + 1 ).TileType == TileType.Floor
								&& mapdata.GetTile( x, y - 1 ).TileType == TileType.Floor)
							{
								// A wall surrounded by Floor on all four sides becomes a pillar
								// with a floor piece under it. Range(0, 4) with ints yields 0 to
								// 3, so the floor rotation is 0, 90, 180 or 270.
								cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.Pillar ), 0 );
								cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.Floor ), UnityEngine.Random.Range( 0, 4 ) * 90 );
							}
							break;
						case TileType.Floor:
							// Floor tiles are always placed at rotation 0 and are open for both
							// movement and sight.
							cell.AddTile( tileset.GetRandomTile( Tile.DrawableType.Floor ), 0 );
							cell.IsBlocked = false;
							cell.IsBlockingLOS = false;
							break;
					}

					// The cell is stored only after its flags, triggers and tiles are set up.
					m_cells[x, y] = cell;
				}
			}
		}

		public void UpdateVisibility(FogOfWar fow, Vector2Int center, int radius)
		{
			// This is a square window around the centre, clamped to the map. On a 10 by 10 map,
			// centre (1,5) with radius 3 gives min (0,2) and max (4,8).
			Vector2Int min = new Vector2Int( center.x - radius, center.y - radius );
			Vector2Int max = new Vector2Int( center.x + radius, center.y + radius );
			min.x = Math.Max( 0, min.x );
			min.y = Math.Max( 0, min.y );
			max.x = Math.Min( m_mapData.Width - 1, max.x );
			max.y = Math.Min( m_mapData.Heigth - 1, max.y );
			for (int x = min.x; x <= max.x; x++)
				for (int y = min.y; y <= max.y; y++)
				{
					// The mask is 0 when the cell is visible now, 1 when it was seen before but is
					// not visible now, and 2 when it has never been seen.
					int mask = 0b00000000;
					Cell cell = GetCell( x, y );
					if (!fow.IsVisible( x, y ))
					{
						if (fow.IsSeen( x, y ))
						{
							mask = 1;
						}
						else
						{
							mask = 2;
						}
					}

					var effect = cell.GetCellEffect( "fow" );

					if (mask == 0)
					{
						// A visible cell shows both its terrain and any entity mesh on it. Mesh
						// may be null, so it is checked with ?. before use.
						cell.CellGameObject.SetActive( true );
						if (cell.IsOccupied)
						{
							cell.Entity.Actor.Mesh?.SetActive( true );
						}
					}
					if (mask == 1)
					{ // Hide monsters in seen cells
						// For a cell that was seen before, the terrain GameObject is left as it is
						// and only the entity is hidden.
						if (cell.IsOccupied)
						{
							cell.Entity.Actor.Mesh?.SetActive( false );
						}
					}
					else if (mask == 2)
					{
						// A cell that has never been seen has its whole GameObject hidden, along
						// with any entity on it.
						cell.CellGameObject.SetActive( false );
						if (cell.IsOccupied)
						{
							cell.Entity.Actor.Mesh?.SetActive( false );
						}
					}
				}
		}

		/// <summary>
		/// Disables the fow primitive on a given <see cref="Cell"/>
		/// </summary>
		/// <param name="cell">The target cell.</param>
		public void RevealTile(Cell cell) => cell.GetCellEffect("fow").GetComponent<FogOfWarPlaneBlock>().Visibility = FogOfWarPlaneBlock.State.Hidden;

		public void Draw()
		{
			Cell cell;
			var cells = Cells;
			int width = cells.GetLength( 0 );
			int height = cells.GetLength( 1 );
			for (int i = 0; i < width; i++)
				for (int j = 0; j < height; j++)
				{
					cell = cells[i, j];
					// If one cell fails to draw, the error is logged and drawing continues with
					// the remaining cells.
					try
					{
						cell.DrawTiles();
					}
					catch (Exception e)
					{
						Debug.LogError( e );
					}
				}
			Debug.Log( "Map is drawn" );

		}

		/// <summary>
		/// Deletes all Tile objects and the cells' objects (snares, chests, corpses)
		/// </summary>
		internal void Purge()
		{
			Cell cell;
			var cells = Cells;
			int width = cells.GetLength( 0 );
			int height = cells.GetLength( 1 );
			for (int i = 0; i < width; i++)
				for (int j = 0; j < height; j++)
				{
					cell = cells[i, j];
					// The tiles are copied to an array first because RemoveTile removes each tile
					// from the list being walked.
					foreach (var t in cell.Tiles.ToArray())
					{
						cell.RemoveTile( t );
					}
					// GetObjects returns a copy. AddObject subscribed RemoveObject to each
					// object's OnDestroy, so the cell's object list may change while objects are
					// destroyed.
					foreach (var o in cell.GetObjects())
					{
						o.Destroy();
					}
				}
		}


		/// <summary>
		/// Whether the map contains no cells
		/// </summary>
		internal bool IsEmpty() => Cells.Length == 0;

		/// <summary>
		/// The size of this map
		/// </summary>
		public Vector2Int Size => new Vector2Int( m_mapData.Width, m_mapData.Heigth );

		/// <summary>
		/// The 2D cell array
		/// </summary>
		public Cell[,] Cells => m_cells;

		/// <summary>
		/// Returns a cell, by a X and Y <see cref="Vector2Int"/> coordinate
		/// </summary>
		public Cell GetCell(int x, int y) => GetCell( new Vector2Int( x, y ) );

		/// <summary>
		/// Returns a cell, by a Vector2Int coordinate
		/// </summary>
		public Cell GetCell(Vector2Int key)
		{
			// A position off the grid returns the shared Cell.NULL, which sits at (-1,-1) with no
			// properties, instead of throwing.
			if (key.x >= Size.x || key.y >= Size.y || key.x < 0 || key.y < 0)
				return Cell.NULL;
			return m_cells[key.x, key.y];
		}

		/// <summary>
		/// Returns all neighbouring cells around an input <see cref="Cell"/>
		/// </summary>
		/// <param name="cell">The target cell to get the neighbours of</param>
		internal Cell[] GetNeighbours(Cell cell)
		{
			// The neighbours come in the order x-1, y-1, x+1, y+1. Neighbours off the map are
			// returned as Cell.NULL, never as null.
			Cell[] retval = new Cell[4];
			retval[0] = GetCell( cell.Position - Vector2Int.right );
			retval[1] = GetCell( cell.Position - Vector2Int.up );
			retval[2] = GetCell( cell.Position - Vector2Int.left );
			retval[3] = GetCell( cell.Position - Vector2Int.down );
			return retval;
		}

		/// <summary>
		/// Creates a new CellMap from level map data
		/// </summary>
		public static CellMap Load(LevelMap data, TileSetData tileset)
		{
			return new CellMap( data, tileset );
		}
	}
}
