/*
 * A trap trigger that attacks every entity in occupied cells within aoeRadius of its origin cell,
 * then spawns a short-lived effect. Each target gets an attack roll against its evasion. On a hit,
 * damage is rolled, reduced by distance, split against armor, applied and printed, and is followed
 * by any afflictions.
 */
using VelmeLio.Combat;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.DataObjects
{
	[CreateAssetMenu(fileName = "TrapTrigger", menuName = "VelmeLio/Triggers/TrapTrigger")]
	public class TrapTriggerData : TriggerData
	{
		[Tooltip("Attack level (average 10) used to determine if trap hits")]
		public int attackLevel = 20;
		public DamageType damageType;
		public int minDamage;
		public int maxDamage;
		public int criticalHit = 10;
		public float armorDamageRate = 0.05f;
		public float aoeRadius;
		public Affliction.Data[] Afflictions;
		public GameObject triggerFx;
		public bool damageArmor = true;

		protected override void handle(Cell originCell)
		{
			BaseEntity[] targets = GetTargets(originCell);
			foreach(BaseEntity target in targets)
			{
				CombatResult result = CombatSolver.ResolveAttack(attackLevel, target.Characteristics.GetAttribute("attribute/evasion").Value.Integer, criticalHit);
				if (result.Hit)
				{
					int baseDamage = GetDamage();
					// Distance is truncated to int before falloff, so a target 1.9 cells away
					// counts as 1.
					int damage = result.CalculateFalloffDamage(baseDamage, (int)target.PositionCell.DistanceEuclidean(originCell), 0.5f);
					CombatResult.DamageResult dr = result.CalculateSimpleDamage(damage, target.Characteristics.GetAttribute("attribute/armor").Value.Integer, armorDamageRate);

					// Armor feedback appears only when AddArmorDamage reports a positive amount;
					// with damageArmor false, armor is never touched.
					if(damageArmor && target.AddArmorDamage(dr.armorDamage, damageType) > 0)
					{
						CombatFeedback.PrintArmorDamage(dr.armorDamage, target);
					}

					damage = target.AddDamage(dr.damage, damageType, false);
					CombatFeedback.PrintDamage(damage, damageType, target);
					if (Afflictions != null)
					{
						foreach (Affliction.Data affliction in Afflictions)
						{
							// Afflictions get dr.damage, the value before AddDamage, and a null
							// source.
							Affliction.Resolve(affliction, null, target, dr.damage, damageType, originCell.Position);
						}
					}
				}
			}
			SpawnEffect(originCell);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (triggerFx != null)
			{
				CalviLix.Util.PrefabLoader.AddToPreloadList(triggerFx);
			}
		}

		private void SpawnEffect(Cell cell)
		{
			if (triggerFx != null)
			{
				GameObject go = CalviLix.Util.PrefabLoader.Load(triggerFx);
				go.transform.position = cell.WorldPosition;
				Destroy(go, 4f);
				
			}
		}


		private int GetDamage()
		{
			// Int Range excludes the upper bound, so the + 1 makes maxDamage reachable: 3 and 5
			// give 3, 4 or 5.
			return UnityEngine.Random.Range(minDamage, maxDamage + 1);
		}

		private BaseEntity[] GetTargets(Cell originCell)
		{
			BFS bfs = new BFS(Level.Instance.Map.Cells);
			// With aoeRadius 0 the search limit is 1, and only the origin cell passes the filter,
			// if it is occupied.
			List<Cell> cells = bfs.Search(originCell, (int)aoeRadius + 1, delegate (Cell c)
			{
				//there is an entity that can be damaged AND within aoe
				return c.IsOccupied && c.DistanceEuclidean(originCell) <= aoeRadius;
			});
			BaseEntity[] entities = new BaseEntity[cells.Count];
			for(int i = 0; i < cells.Count; i++)
			{
				entities[i] = cells[i].Entity;
			}
			return entities;
		}
	}
}
