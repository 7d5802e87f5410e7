using System.Collections.Generic;

using CalviLix.LevelGeneration.DataObjects;
using CalviLix.Util;
using UnityEngine;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Controller;
using VelmeLio.ExplorationGame.Scripts;

namespace CalviLix.LevelGeneration
{
    /// <summary>
    /// The level's monsters: spawned from the entity parameters on free cells of the random room
    /// zone, each driven by a MonsterController.
    /// </summary>
    public class EntityLayer : LevelLayer
    {
        private const string TAG = "EntityLayer";

        private EntityParameters m_params;
        private List<BaseEntity> m_enemies = new List<BaseEntity>();
        private CellMap m_cellMap;

        public EntityLayer(LevelMap levelMap, EntityParameters parameters) : base(levelMap)
        {
            m_params = parameters;
        }

        public void SpawnAllEnemies(CellMap map)
        {
            m_cellMap = map;
            CharacterTemplate[] templates = m_params.CreateFrequencySpawnList();
            if (templates.Length == 0)
            {
                ULog.Log("No monsters to spawn in " + m_params.Id, ULog.Verbose.Warning, TAG);
                return;
            }
            int count = m_params.GetEnemyCount();
            for (int i = 0; i < count; i++)
            {
                Cell cell = takeFreeCell(map);
                CharacterTemplate template = templates[UnityEngine.Random.Range(0, templates.Length)];
                BaseEntity entity = BaseEntity.CreateEntity(template, Faction.MONSTER);
                Actor actor = entity.CreateActor(entity.CharacterPrefab);
                entity.Relocate(cell.Position, Vector2.down);
                actor.Controller = new MonsterController(actor);
                m_enemies.Add(entity);
            }
        }

        /// <summary>
        /// Removes the spawned monsters' actors and frees their cells.
        /// </summary>
        public void DeleteEnemies()
        {
            foreach (BaseEntity entity in m_enemies)
            {
                Cell cell = m_cellMap.GetCell(entity.Position);
                if (cell.Entity == entity)
                {
                    cell.Entity = null;
                }
                if (entity.Actor != null)
                {
                    GameObject.Destroy(entity.Actor.gameObject);
                }
            }
            m_enemies.Clear();
        }

        /// <summary>
        /// Takes positions out of the random room zone until one is an open, empty cell without a
        /// trigger, away from the player's start; null when none is left.
        /// </summary>
        private Cell takeFreeCell(CellMap map)
        {
            while (Map.RandomRoomSpawnZone.Count > 0)
            {
                Vector2Int position = Map.RandomRoomSpawnZone.RetrieveRandom();
                Cell cell = map.GetCell(position);
                if (!cell.IsBlocked && !cell.IsOccupied && cell.TriggerCount == 0 && !Map.PlayerSpawnZone.Contains(position))
                {
                    return cell;
                }
            }
            return null;
        }
    }
}
