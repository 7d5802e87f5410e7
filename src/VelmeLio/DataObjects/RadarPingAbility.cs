/*
 * An ability that pings every actor of one faction within a radius of the target cell. It reveals
 * their cells to the caster's controller and records responses from pinged controllers in PingLog.
 * GetAction wraps the caster, cell and ability in a RadarAction, whose Execute does the work and
 * then calls complete(); no preparation is needed.
 */
using CalviLix.Util;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Controller;
using VelmeLio.ExplorationGame.Scripts;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.DataObjects
{
	[CreateAssetMenu(fileName = "newAbility", menuName = "VelmeLio/Ability/Radar")]
	public class RadarPingAbility : AbilityData
	{
		public int radius;
		public int factionFilter;
		public bool affectsClayObjects = true;

		public int timeUnitCost = 1;
		public class RadarAction : ExecutableAction
		{
			private Actor m_actor;
			private Cell m_target;
			private RadarPingAbility m_ability;

			
			public RadarAction(Actor actor, Cell targetCell, RadarPingAbility ability) {
				m_actor = actor;
				m_target = targetCell;
				m_ability = ability;

			}
			public override void Execute()
			{
				// Clearing first drops entries from earlier pings before this one adds its own.
				PingLog.Instance.Clear();
				List<Cell> positionsToReveal = new List<Cell>();
				foreach (Actor a in TurnDirector.Instance.GetActorsByFaction(m_ability.factionFilter)) {
					// Distance is measured in a straight line from the target cell, not from the
					// caster; a radius of 3 includes an actor 2.9 cells away but not one at 3.2.
					if (a.ActualPositionCell.DistanceEuclidean(m_target) <= m_ability.radius) {
						positionsToReveal.Add(a.ActualPositionCell);

						IPing p = a.Controller as IPing;
						if (p != null) {
							p.Ping(m_actor.ActualPositionCell, delegate (PingResponse pr) { ULog.Log($"{pr.Id} distance: {pr.Distance} Hackable: {pr.Hackable}", ULog.Verbose.Normal, "PING"); PingLog.Instance.AddEntry(pr); });
						}
					}
				}

				if (m_ability.affectsClayObjects) { 
					ULog.Log("TODO: Fetch Clay Objects from Level and iterate distance");
				}
				ULog.Log("Ping Ability found targets: " + positionsToReveal.Count);
				m_actor.Controller.UpdateKnownCells(positionsToReveal.ToArray());

				CombatLog.Log(m_actor.Entity.Name, "a", "sends a ping, finding ", "n", positionsToReveal.Count.ToString(), "t", "objects", "n");

				complete();
			}

		

			
		}

		public override bool RequirePreparation => false;
		public override ExecutableAction GetAction(Actor actor, Cell target)
		{
			return new RadarAction(actor, target, this);
		}

		public override List<Cell> GetPossibleTargetCells(Cell center)
		{
			List<Cell> cells = new List<Cell>();
			cells.Add(center);
			return cells;
		}

		public override int GetTimeUnits(bool needPrepare)
		{
			return timeUnitCost;
		}

		/// <summary>
		/// Usable only when source and target are the same cell, matching the single cell
		/// GetPossibleTargetCells offers.
		/// </summary>
		public override bool UsableFor(Cell from, Cell to)
		{
			return from.Equals(to);
		}

		public override ExecutableAction GetPrepareAction(Actor actor, Cell target)
		{
			return this.GetAction(actor, target);
		}
	}
}
