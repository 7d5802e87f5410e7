/*
 * Holds the world map's state: an in-game calendar, the map nodes registered from scene
 * NodeObjects, and a grid of sectors. The sectors' explored and visible sets drive the discovery
 * texture. NodeObjects call RegisterStaticNode, which relinks a known node, hides a cleared one,
 * or creates a new Node and attaches it to its sector. Setting PlayerPosition rounds it to sector
 * coordinates and explores that sector, revealing it, its node and its in-grid neighbours, and
 * pushes each change to ExploreTex, which must be assigned before the first position update. Node
 * actions move the player between the map, exploration levels and narratives through
 * Game.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalviLix.Util;
using VelmeLio.DataObjects;
using VelmeLio.ExplorationGame;
using VelmeLio.Narrative;
using VelmeLio.Scripts;
using VelmeLio.TravelGame.Scripts;
using UnityEngine;

namespace VelmeLio
{
	public class World {
		private static readonly string WorldMapScene = "worldmap";


		public class WorldCalendar {
			/// <summary>
			/// A duration in seconds. ToString uses the largest unit the value reaches: 5400 s is
			/// below DAY but at least HOUR, so it prints 1.5 hours.
			/// </summary>
			public class TimeSpan {
				private float m_time;
				public TimeSpan(float time) { m_time = time; }

				public void AddDays(float days) { m_time += days * DAY; }
				public void AddHours(float hours) { m_time += hours * HOUR; }
				public void AddMinutes(float minutes) { m_time += minutes * MINUTE; }
				public void AddSeconds(float s) { m_time += s; }

				public float Time { get { return m_time; } }

				public override string ToString() {
					if(Time >= WorldCalendar.DAY)
					{
						var days = m_time / WorldCalendar.DAY;
						return $"{days.ToString("F1", null)} days";
					}
					else if(Time >= WorldCalendar.HOUR)
					{
						var hours = m_time / WorldCalendar.HOUR;
						return $"{hours.ToString("F1", null)} hours";
					}
					else 
					{
						var minutes = m_time / WorldCalendar.MINUTE;
						return $"{minutes.ToString("F1", null)} minutes";
					}
				}
			}

			public const  float DAY    = 24 * 60 * 60;
			public const  float HOUR   = 60 * 60;
			public const  float MINUTE = 60;
			
			private System.DateTime m_date;

			public WorldCalendar(int startYear, int startMonth, int startDay)
			{
				m_date = new System.DateTime(startYear, startMonth, startDay);
			}
			
			/// <summary>
			/// HH is the 24-hour clock, and the time starts at midnight of the start date.
			/// </summary>
			public override string ToString() { return m_date.ToString("yyyy/MM/dd HH:mm:ss"); }

			public void UpdateTime(float delta) { m_date = m_date.AddSeconds(delta); }
			public void UpdateTime(TimeSpan span) { m_date = m_date.AddSeconds(span.Time); }
		}
		private WorldCalendar m_calendar = new WorldCalendar(3283, 4, 7);

		public WorldCalendar Calendar { get { return m_calendar; } }
		
		public class Node : LoggerBase
		{
			public abstract class Action
			{
				protected Node m_node;
				public abstract string Name { get;}
				public abstract void Execute();
				public Action(Node node) { m_node = node; }
			}
			public class ScoutNodeAction : Action
			{
				public ScoutNodeAction(Node node):base(node) {}

				public override string Name { get { return "Scout"; } }

				public override void Execute() { HeadsUp.Write(m_node.Description, false, true); }
			}
			public class ExploreAction : Action
			{
				public ExploreAction(Node node):base(node) {}

				public override string Name { get { return "Explore"; } }

				public override void Execute()
				{
					// Sets the node before loading, so PlayerNode, which CreateExplorationLevel
					// reads, refers to this node.
					Game.Instance.World.SetPlayerNode(m_node);
					Game.Instance.LoadExplorationLevel(m_node.ExplorationParameters);
				}
			}
			public enum Type {
				Quest,
				Ambush,
				Story,
				City
			}

			private Type m_type;
			public NodeObject NodeObject;
			/// <summary>
			/// Filled by createActions, so a Node built with the constructor alone has no action
			/// list; Create is the path that fills it.
			/// </summary>
			private List<Node.Action> m_actions;
			private WorldNodeData m_data;

			public Node(WorldNodeData data):base("WorldNode")
			{
				m_data = data;
				log("Node Created: "+(data == null ? "NULL DATA!" : data.Id));
				m_type = data.nodeType;
			}

			public Type NodeType { get { return m_type; } }

			public bool IsExplorationNode {  get { return m_data.explorationParameters != null; } }
			public bool IsNarrativeNode   {  get { return m_data.narrativeParameters   != null; } }
			public string Id { get { return m_data.Id; } }
			public string ShortDesc { get { return m_data.ShortDesc; } }
			public string Description { get { return m_data.Description; } }
			/// <summary>
			/// Each read returns a new copy of the stored parameters asset, so changes to it do not
			/// alter the asset.
			/// </summary>
			public LevelParameters ExplorationParameters { get { return GameObject.Instantiate(m_data.explorationParameters); } }

			internal static Node Create(string id)
			{
				ULog.Log("Create Node: "+id, ULog.Verbose.Debug, "NODE");
				WorldNodeData data = WorldNodeData.Loader.Instance.GetData(id);
				var node = new Node(data);
				node.createActions();
				return node;
			}

			private void createActions()
			{
				// Scout always comes first, then Explore and Enter as the data allows.
				// GetActionNames and GetActions share this order, so an index into one matches the
				// other.
				m_actions = new List<Action>();
				m_actions.Add(new ScoutNodeAction(this));
				if (IsExplorationNode) m_actions.Add(new ExploreAction(this));
				if (IsNarrativeNode)   m_actions.Add(new EnterAction(this));
			}

			internal string[] GetActionNames()
			{
				var names = new string[m_actions.Count];
				for(var i = 0;i<m_actions.Count;++i)
				{
					names[i] = m_actions[i].Name;
				}
				return names;
			}

			public Node.Action[] GetActions() { return m_actions.ToArray(); }

			public class EnterAction : Action
			{
				public EnterAction(Node node):base(node) {}

				public override string Name { get { return "Enter"; } }

				public override void Execute()
				{
					Game.Instance.World.SetPlayerNode(m_node);
					// When LoadNarrative invokes this callback, a node whose narrative is complete
					// is cleared from the map.
					m_node.m_data.LoadNarrative(() =>
					{
						if(NarrativeManager.instance_.narrativeIsComplete(m_node.m_data.narrativeParameters))
						{
							Game.Instance.World.clearNode(m_node);
						}
						//need to be told to display the map again
						if(m_node.m_data.narrativeType == WorldNodeData.NarrativeType.FullscreenNarrative)
						{
							Game.Instance.SetMainScene(WorldMapScene);
							GeneralInput.ShowUI(true);
						}
						
					});
				}
			}



		}

		/// <summary>
		/// Active nodes by id. m_clearedNodes keeps cleared ids, so their objects are hidden if
		/// they register again.
		/// </summary>
		private Dictionary<string, Node> m_levelNodes;
		private Dictionary<string, Node> m_clearedNodes;
		private Node m_currentNode;
		private MapUnit m_mapUnit;
		private UnityEngine.Vector3 m_playerPosition;
		public class Sector
		{
			public class Properties
			{
				public Properties() { }
			}

			public Node Node;
			private Properties m_properties;
			private Vector2Int m_pos;
			public Sector(Vector2Int position) { m_pos = position; }

			public Properties Props { get{ return m_properties; } }

			public Vector2Int Position { get { return m_pos; } }
		}
		private Dictionary<Vector2Int, Sector> m_sectors;
		private HashSet<Vector2Int> m_exploredSectors;
		private HashSet<Vector2Int> m_visibleSectors;

		/// <summary>
		/// Neighbour lookups keep coordinates within 0 to 63 on each axis, while GetSector checks
		/// only the upper bound.
		/// </summary>
		private const int MAX_SECTOR = 64;

		private DiscoverTexture m_exploreTexture;
		public DiscoverTexture ExploreTex { get { return m_exploreTexture; }
			set
			{
				m_exploreTexture = value;
			}
		}

		public World()
		{
			m_levelNodes = new Dictionary<string, Node>();
			m_clearedNodes = new Dictionary<string, Node>();
			m_sectors = new Dictionary<Vector2Int, Sector>();
			m_exploredSectors = new HashSet<Vector2Int>();
			m_visibleSectors = new HashSet<Vector2Int>();
			loadSectors();
		}

		public void log(string s, ULog.Verbose verbose = ULog.Verbose.Debug) { ULog.Log(s, verbose, "World"); }

		public Node PlayerNode { get { return m_currentNode; } }

		public MapUnit MapUnit { get { return m_mapUnit; } set { m_mapUnit = value; } }

		/// <summary>
		/// Sets the parameters on the shared Level.Instance and returns it. With no player node, or
		/// with one lacking exploration parameters, an error is logged and random parameters are
		/// used instead.
		/// </summary>
		public Level CreateExplorationLevel()
		{
			if(PlayerNode != null && PlayerNode.IsExplorationNode)
			{
				Level.Instance.Parameters = CreateExplorationParameters();
			}
			else 
			{
				if(PlayerNode == null)
				{
					log("Null PlayerNode", ULog.Verbose.Error);	
				}
				else 
				{
					log("Wrong Node Type: "+PlayerNode.NodeType + " was expecting an Exploration Type", ULog.Verbose.Error);
				}
				log("Creating Random Level", ULog.Verbose.Debug);
				Level.Instance.Parameters = CreateRandomExplorationParameters();
				
			}

			return Level.Instance;
		}

		

		private void loadSectors()
		{
			log("Sectors Initialized //////// TODO: DO ACTUAL LOADING", ULog.Verbose.Debug);
		}
		public LevelParameters CreateRandomExplorationParameters()
		{
			return ScriptableObject.CreateInstance<LevelParameters.Random>();
		}

		public LevelParameters CreateExplorationParameters()
		{
			return PlayerNode.ExplorationParameters;
		}

		/// <summary>
		/// Three cases: a live node is relinked to the new object and hidden unless its sector is
		/// visible; a cleared node's object is disabled; an unknown id creates a node. A new node
		/// is hidden unless its sector is explored, a stricter test than the one for relinked
		/// nodes.
		/// </summary>
		public void RegisterStaticNode(NodeObject nodeObject, string staticNodeId)
		{
			if(m_levelNodes.ContainsKey(staticNodeId))
			{
				var node = m_levelNodes[staticNodeId];
				nodeObject.Node = node;
				node.NodeObject = nodeObject;

				if(!m_visibleSectors.Contains(nodeObject.SectorCoords)) { nodeObject.SetVisible(false); }
			}
			else if(m_clearedNodes.ContainsKey(staticNodeId))
			{
				nodeObject.gameObject.SetActive(false);
			}
			else 
			{
				addNode(nodeObject, staticNodeId);		
			}
			
		}

		private void addNode(NodeObject nodeObject, string nodeId)
		{
			// Any exception is logged, not thrown, and steps done before it remain. For example, a
			// sector x of 64 fails in GetSector after the node is already in m_levelNodes.
			try
			{
				var node = Node.Create(nodeId);
				node.NodeObject = nodeObject;
				m_levelNodes.Add(nodeId, node);
				nodeObject.Node = node;
				UnityEngine.Vector2Int coords = nodeObject.SectorCoords;
				Sector sector = GetSector(coords);
				sector.Node = node;
				if(!IsExplored(sector)) { nodeObject.SetVisible(false); }
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}

		public bool IsExplored(Sector sector) { return m_exploredSectors.Contains(sector.Position); }

		public bool IsVisible(Sector sector) { return m_visibleSectors.Contains(sector.Position); }

		public void clearNode(Node node)
		{
			log("Clear Node "+node.Id, ULog.Verbose.Debug);
			if(node.NodeObject) { node.NodeObject.gameObject.SetActive(false); }
			m_levelNodes.Remove(node.Id);
			// Dictionary.Add throws if the same node is cleared twice.
			m_clearedNodes.Add(node.Id, node);
		}

		public Sector GetSector(Vector2Int c)
		{
			// Sectors are created on first request. For an x or y of 64 or more none is created,
			// and the indexer throws KeyNotFoundException.
			if(!m_sectors.ContainsKey(c) && c.x < MAX_SECTOR && c.y < MAX_SECTOR)
			{
				m_sectors.Add(c, new Sector(c));
			}
			return m_sectors[c];
		}

		public void ExploreSector(Vector2Int coords)
		{
			// HashSet.Add returns false for an already explored sector, so repeated position
			// updates inside one sector do nothing.
			if(m_exploredSectors.Add(coords))
			{
				m_visibleSectors.Add(coords);
				log("Explore "+coords, ULog.Verbose.Debug);
				ExploreTex.SetExplored(coords);
				var sector = GetSector(coords);
				if(sector.Node != null) { sector.Node.NodeObject.SetVisible(true); }
				UpdateVisible(coords);
			}
			
		}

		private void UpdateVisible(Vector2Int coords)
		{
			var neighbors = GetNeighborCoords(coords);
			var neighborCoordsList = new List<UnityEngine.Vector2Int>(neighbors);
			foreach(var neighborCoords in neighbors)
			{
				// Explored neighbours are dropped from the list, so the texture never marks them
				// as merely visible. Neighbours that are already visible are still passed on, but
				// their node is revealed only the first time.
				if(m_exploredSectors.Contains(neighborCoords)) { neighborCoordsList.Remove(neighborCoords); }
				else if(m_visibleSectors.Add(neighborCoords))
				{
					var sector = GetSector(neighborCoords);
					if(sector.Node != null) { sector.Node.NodeObject.SetVisible(true); }
				}
			}
			ExploreTex.SetVisible(neighborCoordsList.ToArray());
		}

		private Vector2Int[] GetNeighborCoords(Vector2Int coords)
		{
			var neighborCoords = new List<Vector2Int>();

			// All eight surrounding cells, clipped to the grid; for example, (0,0) yields (0,1),
			// (1,0) and (1,1).
			for(int i = -1;i<=1;++i)
			{
				for(int j = -1;j<=1;++j)
				{
					if(i == 0 && j == 0) { continue; }
					Vector2Int neighbor = new Vector2Int(coords.x + i, coords.y + j);
					if(neighbor.x >= 0 && neighbor.x < MAX_SECTOR && neighbor.y >= 0 && neighbor.y < MAX_SECTOR) { neighborCoords.Add(neighbor); }
				}
			}

			return neighborCoords.ToArray(); 
		}

		/// <summary>
		/// Private, but the nested action classes can still call it because nested types see the
		/// private members of their enclosing type.
		/// </summary>
		private void SetPlayerNode(Node node)
		{
			m_currentNode = node;
		}

		public Vector3 PlayerPosition
		{
			set
			{
				m_playerPosition = value;
				CheckSector(value);
			}
			get{ return m_playerPosition; }
		}

		private void CheckSector(Vector3 value)
		{
			// Rounds by adding 0.5 and truncating toward zero, using x and y only. For example,
			// (3.4, 7.6) gives (3, 8), and -1.2 becomes 0.
			Vector2Int coords = new Vector2Int((int)(value.x + 0.5f), (int)(value.y + 0.5f));
			Sector sector = GetSector(coords);
			ExploreSector(sector.Position);
		}

		internal void Reload() {
			// Pushes the full stored sets back into the texture, visible first and explored
			// second, so explored cells are written last.
			var explored = new Vector2Int[m_exploredSectors.Count];
			var visible  = new Vector2Int[m_visibleSectors.Count];
			m_exploredSectors.CopyTo(explored);
			m_visibleSectors.CopyTo(visible);
			m_exploreTexture.SetVisible(visible);
			m_exploreTexture.SetExplored(explored);
		}
	}

}
