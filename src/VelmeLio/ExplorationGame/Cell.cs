using VelmeLio.ExplorationGame.Scripts;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CalviLix.Util;
using VelmeLio.Entity;
using VelmeLio.DataObjects;


namespace VelmeLio.ExplorationGame
{
	public class Cell
	{
		/// <summary>
		/// Represents container class for <see cref="Cell"/> data struct.
		/// </summary>
		public class Data
		{
			private Vector2Int m_position;
			private List<Tile> m_tiles;
			private BaseEntity m_entity;
			private HashSet<Property> m_properties;
			private List<CellObject> m_objects;
			private List<Trigger> m_triggers;

			public Data()
			{
				// (-1,-1) marks a cell with no grid position, as used by Cell.NULL.
				m_position = new Vector2Int( -1, -1 ); // NONE
				m_tiles = new List<Tile>();
				m_properties = new HashSet<Property>();
				m_entity = null;
				m_objects = new List<CellObject>();
				m_triggers = new List<Trigger>();
			}

			public Property[] GetProperties()
			{
				return m_properties.ToArray();
			}

			public List<Tile> Tiles { get => m_tiles; }

			public BaseEntity Entity { get => m_entity; set => m_entity = value; }
			public Vector2Int Position { get => m_position; set => m_position = value; }
			public List<CellObject> Objects { get => m_objects; set => m_objects = value; }
			public List<Trigger> Triggers { get => m_triggers; set => m_triggers = value; }

			/// <summary>
			/// Add or remove the property from the set, depending on <paramref name="value"/>
			/// </summary>
			/// <param name="prop"></param>
			/// <returns>Whether the property was in the set previously</returns>
			public bool SetProperty(Property prop, bool value)
			{
				bool retval = m_properties.Contains( prop );
				if (value == true && retval == false)
				{
					m_properties.Add( prop );
				}
				else if (value == false && retval)
				{
					m_properties.Remove( prop );
				}
				return retval;
			}

			/// <summary>
			/// Determines whether this instance has a given property
			/// </summary>
			/// <param name="prop">The target property.</param>
			/// <returns>
			/// <c>true</c> if this instance has the specified property; otherwise, <c>false</c>.
			/// </returns>
			public bool GetProperty(Property prop)
			{
				return m_properties.Contains( prop );
			}
		}

		public enum Property
		{
			Blocked,
			Visible,
			Destructible,
			BlocksLOS,
		}

		public class Trigger 
		{
			private TriggerData m_data;
			private CellObject m_linkedObject;
			public Trigger(TriggerData data, CellObject obj) 
			{
				m_data = data;
				m_linkedObject = obj;
			}

			public bool clearOnTrigger => m_data.afterTriggered
				== TriggerData.AfterTriggerAction.Clear;

			public bool destroyOnTrigger => m_data.afterTriggered
				== TriggerData.AfterTriggerAction.Destroy;

			public CellObject Object => m_linkedObject;

			public bool CheckTrigger(BaseEntity entity) 
			{
				if (entity == null) return false;

				// If the trigger is generic... anything can set it off
				if (m_data.type == TriggerData.TriggerType.Universal || 
					m_data.type == TriggerData.TriggerType.Player && 
					entity.Faction == Faction.PLAYER)
				{
					ULog.Log( $"Trigger Passed:{m_data.Id}", ULog.Verbose.Debug );
					TriggerData.HandleTrigger( m_data, entity.PositionCell );

					return true;
				}
				else
				{
					ULog.Log( $"Trigger Failed: {m_data.Id}", ULog.Verbose.Debug );
				}
				return false;
			}
		}

		/// <summary>
		/// An instance of Null Cell
		/// </summary>
		public static readonly Cell NULL = new Cell();
		/// <summary>
		/// Internal cell data
		/// </summary>
		private Data m_data;


		public Cell(Vector2Int position) : this() => m_data.Position = position;

		Dictionary<string, GameObject> m_effectObjects = new Dictionary<string, GameObject>();

		public Cell()
		{
			m_data = new Data();
		}

		#region Props
		/// <summary>
		/// Whether the cell is a obstructed by walls or something...
		/// </summary>
		public bool IsBlocked
		{
			// The setter stores only the flag. The getter also reports blocked when any object is
			// Huge, so setting false can still read true.
			get { return m_data.GetProperty( Property.Blocked ) || CellObjectsHaveProperty( CellObject.Property.Huge ); }
			set { m_data.SetProperty( Property.Blocked, value ); }
		}

		/// <summary>
		/// Whether the cell blocks Line of Sight
		/// </summary>
		public bool IsBlockingLOS
		{
			get { return m_data.GetProperty( Property.BlocksLOS ); }
			set { m_data.SetProperty( Property.BlocksLOS, value ); }
		}

		/// <summary>
		/// The cell position, ON the grid; the absolute position
		/// </summary>
		public Vector2Int Position => m_data.Position;
		/// <summary>
		/// The position in the 3D world space, use this for placing objects, etc...
		/// </summary>
		public Vector3 WorldPosition => new Vector3( Position.x, 0, Position.y );

		/// <summary>
		/// The <see cref="Tile"/>s attached
		/// </summary>
		public IEnumerable<Tile> Tiles => m_data.Tiles;
		/// <summary>
		/// The <see cref="BaseEntity"/> at the <see cref="Cell"/>
		/// </summary>
		public BaseEntity Entity
		{
			get => m_data.Entity;
			// Every assignment re-runs the triggers, including assigning null. CheckTrigger
			// rejects a null entity, so clearing an occupant fires nothing.
			set
			{
				m_data.Entity = value;
				checkTriggers();
			}
		}

		private void checkTriggers()
		{
			if (TriggerCount > 0)
				ULog.Log( "Available Triggers: " + m_data.Triggers.Count,
					ULog.Verbose.Debug, "CELL" );
			for (int i = 0; i < m_data.Triggers.Count; i++)
			{
				var tr = m_data.Triggers[i];
				// A trigger that fires is one-shot and is removed. The i-- keeps the next trigger
				// from being skipped after RemoveAt shifts the list down.
				if (tr.CheckTrigger( Entity )) 
				{
					if (tr.destroyOnTrigger)
					{
						tr.Object.Destroy();
					}
					m_data.Triggers.RemoveAt( i );
					i--;
				}
			}
		}

		/// <summary>
		/// Whether the cell has an Entity on top of it.
		/// </summary>
		public bool IsOccupied => Entity != null;

		/// <summary>
		/// Whether any object in the cell has the Interactable property.
		/// </summary>
		public bool IsInteractable => CellObjectsHaveProperty( CellObject.Property.Interactable );
		/// <summary>
		/// If there are any LevelObjects on the cell.
		/// </summary>
		public bool HasObjects => m_data.Objects.Count > 0;
		#endregion
		#region Main Method
		/// <summary>
		/// Appends a new <see cref="Tile"/> to the Cell
		/// </summary>
		internal void AddTile(Tile.Data data, float rotation)
		{
			if (data == null) { Debug.LogError( "Null Data!" ); return; };
			m_data.Tiles.Add( new Tile( data, Position, rotation ) );
		}

		/// <summary>
		/// DElete the tile.
		/// </summary>
		/// <param name="tile">The tile to remove</param>
		internal void RemoveTile(Tile tile)
		{
			m_data.Tiles.Remove( tile );

			UnityEngine.Object.Destroy( tile.GameObject );
		}

		private GameObject m_parentCellGameObject;

		public GameObject CellGameObject { get => m_parentCellGameObject; }

		/// <summary>
		/// Intital drawing of <see cref="Tile"/> in cell.
		/// </summary>
		internal void DrawTiles()
		{
			m_parentCellGameObject = new GameObject( $"Cell_{Position}" );
			m_parentCellGameObject.transform.SetParent( LevelLoader.LevelObject, false );
			m_parentCellGameObject.transform.position = new Vector3( Position.x, 0, Position.y );
			foreach (var tile in Tiles)
			{
				tile.Draw( m_parentCellGameObject.transform );
			}
			AddEffect( "fow", UnityEngine.Object.Instantiate( Resources.Load<GameObject>( "Prefabs/FogOfWarPlane" ), m_parentCellGameObject.transform, false ) );
			if (IsBlocked)
			{

				// The collider spans y from -0.25 to 2.0, since 0.875 ± 1.125, on the Obstacle
				// layer. Blocking is decided from IsBlocked at draw time only.
				m_parentCellGameObject.layer = LayerMask.NameToLayer( "Obstacle" );
				var col = m_parentCellGameObject.AddComponent<BoxCollider>();
				col.center = new Vector3( 0, .875f, 0 );
				col.size = new Vector3( 1, 2.25f, 1 );
			}
		}

		/// <summary>
		/// Check whether cell has a property
		/// </summary>
		/// <param name="prop">The property.</param>
		/// <returns><c>true</c> if the cell has the property provided; <c>false</c> otherwise</returns>
		public bool HasProperty(Property prop)
		{
			return m_data.GetProperty( prop );
		}

		public Property[] Properties => m_data.GetProperties();

		public int TriggerCount => m_data.Triggers.Count;
		#endregion
		#region User Interaction, Descriptions

		internal string Describe()
		{
			if (IsOccupied)
			{
				return "You see " + Entity.Name;
			}
			else if (HasObjects)
			{
				var level_objects_message = "You see:";
				foreach (CellObject level_object in m_data.Objects)
				{
					level_objects_message += $" {level_object},";
				}
				// This drops the trailing comma, so two objects give "You see: a, b".
				level_objects_message = level_objects_message.Remove( level_objects_message.Length - 1 );
				return level_objects_message;
			}
			return "There is nothing here";
		}
		#endregion
		#region Distance, Pathfinding etc

		/// <summary>
		/// Manhattan Distance
		/// </summary>
		public int Distance(Cell other)
		{
			// For example, (0,0) to (3,4) gives 7.
			var otherPos = other.Position;
			return Mathf.Abs( otherPos.x - Position.x ) + Mathf.Abs( other.Position.y - Position.y );
		}

		/// <summary>
		/// Euclidean Distance
		/// </summary>
		public float DistanceEuclidean(Cell other)
		{
			// For example, (0,0) to (3,4) gives 5.
			return (other.Position - Position).magnitude;
		}
		#endregion
		#region VFX

		public void AddEffect(string name, GameObject effect)
		{
			// A duplicate name keeps the existing effect, and the new object is not stored.
			if (m_effectObjects.ContainsKey( name ))
			{
				Debug.Log( $"effect {name} already exists!" );
				return;
			}
			m_effectObjects.Add( name, effect );
		}

		public GameObject RemoveEffect(string name)
		{
			if (m_effectObjects.ContainsKey( name ))
			{
				var retval = m_effectObjects[name];
				m_effectObjects.Remove( name );
				return retval;
			}
			return null;
		}

		public GameObject GetCellEffect(string name)
		{
			m_effectObjects.TryGetValue( name, out GameObject retval );
			return retval;
		}
		#endregion
		#region Level Objects
		/// <summary>
		/// Attach an environment object to the cell
		/// </summary>
		public void AddObject(CellObject obj)
		{
			if (m_data.Objects.Contains( obj ))
			{
				Debug.LogWarning( "Object " + obj + " already in Cell" );
				return;
			}

			m_data.Objects.Add( obj );
			// A destroyed object removes itself from this cell through this handler.
			obj.OnDestroy += () => RemoveObject( obj );
		}

		/// <summary>
		/// Whether any object has the specified property
		/// </summary>
		public bool CellObjectsHaveProperty(CellObject.Property prop)
		{
			foreach (var obj in m_data.Objects)
			{
				if (obj.HasProperty( prop ))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Delete a <see cref="CellObject"/> from a <see cref="Cell"/>
		/// </summary>
		/// <param name="lobject">The object to remove.</param>
		public void RemoveObject(CellObject lobject)
		{
			if (!m_data.Objects.Remove( lobject ))
			{
				Debug.LogWarning( "Cannot remove level object: " + lobject );
				return;
			}
		}

		/// <summary>
		/// Gets all <see cref="CellObject"/>s attached.
		/// </summary>
		public CellObject[] GetObjects()
		{
			return m_data.Objects.ToArray();
		}
		#endregion
		#region Line Cast

		/// <summary>
		/// Determines whether a <see cref="Cell"/> can see another cell
		/// </summary>
		/// <param name="other">The other cell.</param>
		/// <param name="maxDistance">The maximum distance to check on the LOS Vector..</param>
		/// <returns><c>true</c> if this instance has LOS specified target; otherwise, <c>false</c>.</returns>
		public bool HasLineOfSight(Cell other, float maxDistance = 1000)
		{
			var position = other.Position;

			// The line stops at the first cell that blocks sight. The target itself is accepted
			// even if it blocks, so a wall can be seen. A cell checked against itself yields NULL
			// and returns false.
			var cell = LineCast( position, (c) => c.IsBlockingLOS == false, maxDistance );
			return cell == other;
		}

		/// <summary>
		/// Cast a line to a target <paramref name="point"/>
		/// </summary>
		/// <remarks>
		/// Ignores cells that do not satisfy the condition provided by the <paramref name="matcher"/></remarks>
		/// <param name="distance">The max distance the line can travel.</param>
		/// <returns>The <see cref="Cell"/> the line stops at</returns>
		public Cell LineCast(Vector2Int point, Func<Cell, bool> matcher, float distance = 100)
		{
			var cells = LineCastAll( point, matcher, distance, true );
			if (cells.Length > 0)
			{
				return cells[cells.Length - 1];
			}
			return NULL;
		}

		/// <summary>
		/// Line cast to a target
		/// </summary>
		/// <param name="maxDistance">The maximum line lenght.</param>
		/// <param name="breakOnMismatch">Whether to break on a cell that returns false to the match.</param>
		public Cell[] LineCastAll(Vector2Int point, Func<Cell, bool> matcher = null, float maxDistance = 100, bool breakOnMismatch = false)
		{
			List<Cell> cells = new List<Cell>();
			if (matcher == null)
			{
				matcher = (c) => true;
			}
			List<Vector2Int> path = Line( Position, point );
			foreach (var step in path)
			{
				var cell = Level.Instance.Map.GetCell( step );
				// The starting cell is never part of the result.
				if (step == Position)
				{
					continue;
				}
				// The target point always counts as a match. A cell beyond maxDistance is treated
				// like a mismatch and, with breakOnMismatch, ends the cast.
				if (cell.Position == point || matcher( cell ))
				{
					if (cell.DistanceEuclidean( this ) <= maxDistance)
					{
						cells.Add( cell );
						continue;
					}
				}
				if (breakOnMismatch)
				{
					break;
				}
			}
			return cells.ToArray();
		}

		/// <summary>
		/// Add a trigger to a cell
		/// </summary>
		/// <param name="trigger">The data.</param>
		/// <param name="linkedObject">The object linked to the trigger.</param>
		public void AddTrigger(TriggerData trigger, CellObject linkedObject)
		{
			// Interact triggers are bound to the linked object's interaction and never fire from
			// an entity stepping on the cell. Without a linked object they are dropped.
			if (trigger.type == TriggerData.TriggerType.Interact)
			{
				if (linkedObject != null)
				{
					linkedObject.SetInteraction( () =>
					{
						ULog.Log( $"Set interaction for trigger {trigger.Id}", ULog.Verbose.Debug );
						TriggerData.HandleTrigger( trigger, this );
						if (trigger.afterTriggered == TriggerData.AfterTriggerAction.Clear)
						{
							linkedObject.ClearInteraction();
						}
						else if (trigger.afterTriggered == TriggerData.AfterTriggerAction.Destroy)
						{
							linkedObject.Destroy();
						}
					} );
				}
			}
			else
				m_data.Triggers.Add( new Trigger( trigger, linkedObject ) );
		}
		#endregion

		#region Static Methods

		/// <summary>
		/// Generates a set of <see cref="Vector2Int"/> points between <paramref name="start"/> and <paramref name="end"/>
		/// </summary>
		/// <returns></returns>
		public static List<Vector2Int> Line(Vector2Int start, Vector2Int end)
		{
			List<Vector2Int> path = new List<Vector2Int>();

			Vector2Int delta = end - start;

			int stepX = Math.Sign( delta.x );
			int stepY = Math.Sign( delta.y );

			delta.x = Math.Abs( delta.x );
			delta.y = Math.Abs( delta.y );

			int maxDelta = Math.Max( delta.x, delta.y );

			// This is integer division, so the error starts at half of maxDelta rounded down.
			double step_modifier = maxDelta / 2;

			Vector2Int step = start;

			if (delta.x > delta.y)
			{
				for (var i = 0; i < maxDelta; ++i)
				{
					path.Add( step );
					step.x += stepX;
					step_modifier += delta.y;
					if (step_modifier >= delta.x)
					{
						step.y += stepY;
						step_modifier -= delta.x;
					}
				}
			}
			else
			{
				for (var i = 0; i < maxDelta; ++i)
				{
					path.Add( step );
					step.y += stepY;
					step_modifier += delta.x;
					if (step_modifier >= delta.y)
					{
						step.x += stepX;
						step_modifier -= delta.y;
					}
				}
			}
			// After maxDelta steps the walk has reached end, and only this line adds it.
			path.Add( end );
			return path;
		}

		#endregion
	}
}
