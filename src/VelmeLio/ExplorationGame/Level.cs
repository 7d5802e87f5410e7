/*
 * Holds the single current level: its generation parameters, generated level map, cell map, floor
 * collider and player. Draw generates the level map, builds and draws the cell map, spawns rooms,
 * adds the floor collider and spawns enemies. It then marks the level initialized and fires
 * one-shot callbacks. SpawnPlayer must follow Draw, since the spawn position comes from the level
 * map, and Clear destroys what Draw created before a new Draw.
 */
using CalviLix.Camera;
using CalviLix.LevelGeneration;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame.Controller;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.ExplorationGame.Scripts.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.ExplorationGame
{
    public class Level
    {
        [Serializable] public enum Type { None, Ambush, Artifact, Energy };

        private LevelParameters m_params;

        // --- DATA
        public BaseEntity PlayerEntity;
        private CellMap m_map;
        private CalviLix.LevelGeneration.LevelMap m_levelMap;

        private GameObject m_floorCollider;


        private List<BaseEntity> m_levelEntities;

        // ---

        private static Level m_instance;

        private bool m_initialized = false;

        private Transform m_actorParent = null;
        /// <summary>
        /// The constructor already makes this the current instance, so Create's own assignment only
        /// repeats it.
        /// </summary>
        public Level(LevelParameters parameters)
        {
            m_params = parameters;
            m_instance = this;
        }

        public static Level Create(LevelParameters param)
        {
            m_instance = new Level(param);


            return Instance;
        }
        /// <summary>
        /// Builds the player's actor, moves the entity to a random spawn cell and attaches the
        /// controller. PlayerController's constructor reads Level.Instance.Map, so this level must
        /// be current and drawn.
        /// </summary>
        internal void SpawnPlayer()
        {
            Cell cell = null;

            BaseEntity playerEntity = Game.Instance.Player.HumanEntity;
            cell = Map.GetCell(RandomPlayerSpawn);

            PlayerEntity = playerEntity;
            
            var actor = playerEntity.CreateActor(Game.Instance.Player.HumanActorPrefab);
            actor.gameObject.name = "__Player";
            
            var follower = actor.gameObject.GetComponent<RegisterFollower>();
            // Adds the follower component only when the prefab lacks one, so it is never
            // duplicated.
            if (follower == null)
            {
                actor.gameObject.AddComponent<RegisterFollower>();
            }

            // The entity is moved before the controller exists, and the controller is given the
            // same cell for its initial line of sight.
            playerEntity.Move(cell);

            actor.ConfigureOutlineAsPlayer();
            actor.Controller = new PlayerController(actor, cell);


            var statsPrinter = actor.gameObject.AddComponent<ActorStatsPrinter>();
            statsPrinter.offset = new Vector2(120, 100);

            var enemyStatsPrinter = actor.gameObject.AddComponent<EntityStatsPrinter>();
            enemyStatsPrinter.offset = new Vector2(-175, 60);

            
            var light = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/PlayerLight"));
            light.transform.SetParent(actor.gameObject.transform, false);
        }

        #region Singleton Architecture

        /// <summary>
        /// Static and one-shot: Draw invokes it and then sets it to null. OnLevelInitialized
        /// dereferences Instance, so a level must exist before anyone subscribes.
        /// </summary>
        private static event Action<Level> OnLevelInitializedEvent;

        // Allows for attaching callbacks that execute
        // either when the event fires or when the event has already fired.
        // Level only fires Once! This is Acceptable, because the Game only ever has one instance of the Level #Singleton


        public static void OnLevelInitialized(Action<Level> callback)
        {
            // Late subscribers run at once; otherwise they wait for Draw, which fires them once and
            // clears the event.
            if (Instance.Initialized == true) callback(Instance);
            else  OnLevelInitializedEvent += callback;
        }

        #endregion

        #region Props

        public static Level Instance => m_instance;

        public LevelParameters Parameters { get => m_params; set => m_params = value; }

        public bool Initialized { get => m_initialized; private set => m_initialized = value; }

        public TileSetData DefaultTileSet => m_params.tileset;

        public CellMap Map { get => m_map; set => m_map = value; }

        public GameObject FloorCollider { get => m_floorCollider; private set => m_floorCollider = value; }

        /// <summary>
        /// Creates the "_actors" container on first use, and again if the stored one has been
        /// destroyed, since Unity's == null is true for destroyed objects.
        /// </summary>
        public Transform ActorContainer {
            get {
                if (m_actorParent == null) {
                    m_actorParent = new GameObject("_actors").transform;
                }

                return m_actorParent;
            }
        }

        /// <summary>
        /// Needs a drawn level map. When the player spawn zone is empty, it logs an error and falls
        /// back to a random room spawn zone.
        /// </summary>
        public Vector2Int RandomPlayerSpawn {
            get {
                Vector2Int pos;
                if (m_levelMap.PlayerSpawnZone.Count > 0) pos = m_levelMap.PlayerSpawnZone.RetrieveRandom();
                else
                {
                    Debug.LogError("Player Spawn Zone Missing! Using Random Location");
                    pos = m_levelMap.RandomRoomSpawnZone.RetrieveRandom();
                }

                return pos;
            } 
        }

        #endregion

        /// <summary>
        /// Tears down the map, the objects under the level object (cells, overlay sets), turn order,
        /// rooms, enemies and floor collider; the level map itself is kept until the next Draw
        /// replaces it.
        /// </summary>
        public void Clear()
        {
            Map.Purge();
            foreach (Transform child in LevelLoader.LevelObject)
            {
                GameObject.Destroy(child.gameObject);
            }

            TurnDirector.Clear();

            // The layers come from the kept level map, so Clear must run before the next Draw
            // replaces it, or the old rooms and enemies are not reached.
            var roomLayer = m_levelMap.GetFirstLayerOfType<RoomLayer>();
            var entityLayer = m_levelMap.GetFirstLayerOfType<EntityLayer>();

            if (roomLayer != null) roomLayer.DeleteRooms();
            if (entityLayer != null) entityLayer.DeleteEnemies();

            GameObject.Destroy(FloorCollider);

        }

        public void Draw()
        {
            m_levelMap = new CalviLix.LevelGeneration.LevelMap(m_params.Parameters);

            m_map = new CellMap(m_levelMap, DefaultTileSet);

            Map.Draw();

            var roomLayer = m_levelMap.GetFirstLayerOfType<RoomLayer>();
            var entityLayer = m_levelMap.GetFirstLayerOfType<EntityLayer>();

            // Spawn Rooms
            if (roomLayer != null) roomLayer.SpawnRooms();


            // Create Level Bounds
            FloorCollider = CreateFloorCollider(Map.Size.x, Map.Size.y);

            // Spawn Monsters
            if(entityLayer != null)
                entityLayer.SpawnAllEnemies(m_map);

            // Initialized is set before the callbacks run, so a callback that subscribes again is
            // run at once rather than queued and lost when the event is nulled.
            Initialized = true;
            OnLevelInitializedEvent?.Invoke(this); 
            OnLevelInitializedEvent = null;
        }


        /// <summary>
        /// Builds a flat quad on the Floor layer just above y = 0, spanning X and Z from -1 to the
        /// given size. For a 20 by 10 map, its corners are (-1,-1), (-1,10), (20,-1) and (20,10) in
        /// X and Z.
        /// </summary>
        public GameObject CreateFloorCollider(int x, int y)
        {
            Mesh mesh = new Mesh();
            mesh.name = "floor_collider";
            mesh.SetVertices(new List<Vector3>()
            {
                new Vector3( -1,0.01f, -1),
                new Vector3( -1,0.01f, y),
                new Vector3( x,0.01f, -1),
                new Vector3( x,0.01f, y)
            });

            // Two triangles, 0-1-2 and 2-1-3, share the edge between vertices 1 and 2 and together
            // cover the quad.
            mesh.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
            mesh.RecalculateNormals();

            GameObject collider = new GameObject("plane");
            collider.layer = LayerMask.NameToLayer("Floor");
            MeshFilter meshFilter = (MeshFilter)collider.AddComponent(typeof(MeshFilter));
            meshFilter.mesh = mesh;
            MeshCollider meshCollider = collider.AddComponent(typeof(MeshCollider)) as MeshCollider;

            return collider;
        }
    }
}
