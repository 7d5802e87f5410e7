/*
 * An ability that places a copy of a prefab on a target cell as a cell object, with configured
 * properties and triggers attached. Target cells are free, unblocked cells within maxRange. The
 * prefab is added to PrefabLoader's preload list when the asset is enabled and is loaded through
 * PrefabLoader at execution.
 */
using UnityEngine;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.ExplorationGame.Controller;
using System.Collections.Generic;
using CalviLix.Util;

namespace VelmeLio.DataObjects
{
	[CreateAssetMenu(fileName = "newAbility", menuName = "VelmeLio/Ability/Summon")]
	class SummonAbilityData : AbilityData
	{
		public class SummonAction : ExecutableAction
		{
			private SummonAbilityData m_data;
			private Actor m_actor;
			private Cell m_target;

			public SummonAction(SummonAbilityData data, Actor actor, Cell target) {
				m_data = data;
				m_actor = actor;
				m_target = target;
			}

			public override void Execute()
			{
				GameObject go = PrefabLoader.Load(m_data.summonPrefab);
				go.transform.position = m_target.WorldPosition + Vector3.up;

				// The cell object is named after the prefab asset, not the spawned instance.
				CellObject co = new CellObject(m_data.summonPrefab.name, go);
				foreach (CellObject.Property p in m_data.properties) {
					co.SetProperty(p);
				}
				m_target.AddObject(co);
				// Triggers are added after the object is in the cell, and each is tied to that
				// object through co.
				foreach (TriggerData t in m_data.triggers) {
					m_target.AddTrigger(t, co);
				}

				complete();
			}
		}
		



		public float maxRange;

		public GameObject summonPrefab;
		public CellObject.Property[] properties;
		public TriggerData[] triggers;
		public int timeUnitCost = 10;
		public override bool RequirePreparation => false;

		public override ExecutableAction GetAction(Actor actor, Cell target)
		{
			return new SummonAction(this, actor, target);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			PrefabLoader.AddToPreloadList(summonPrefab);
		}

		public override List<Cell> GetPossibleTargetCells(Cell center)
		{
			BFS bfs = new BFS(Level.Instance.Map.Cells);
			// The search limit is (int)maxRange + 3, for example 5 for a maxRange of 2.5, while
			// the delegate keeps only cells within maxRange straight-line distance.
			List<Cell> cells = bfs.Search( center, (int)maxRange + 3 ,delegate (Cell c)
			{
				return !c.IsBlocked && !c.IsOccupied && c.DistanceEuclidean(center) <= maxRange;
			});
			return cells;
		}

		public override ExecutableAction GetPrepareAction(Actor actor, Cell target)
		{
			return this.GetAction(actor, target);
		}

		public override int GetTimeUnits(bool needPrepare)
		{
			return timeUnitCost;
		}

		public override bool UsableFor(Cell from, Cell to)
		{
			return from.HasLineOfSight(to, maxRange) && !to.IsOccupied;
		}

	}
}
