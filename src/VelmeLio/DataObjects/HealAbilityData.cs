/*
 * Ability that removes damage of listed types from an entity, together with the action that
 * applies it. usageType decides targeting: PassiveSelf has no targets and costs no time,
 * TargetSelf allows only the user's cell, and Target allows cells within maxRange in line of
 * sight. HealAction computes the amount, optionally scaled by the healer's DeltaTU, and asks the
 * target entity to remove that much damage. It reports the amount actually removed through
 * floating feedback, achievements and the combat log, and signals completion on every path.
 */
using System.Collections.Generic;
using UnityEngine;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.ExplorationGame;
using VelmeLio.Combat;

namespace VelmeLio.DataObjects
{
    [CreateAssetMenu(fileName = "newAbility", menuName = "VelmeLio/Ability/Heal")]
    public class HealAbilityData : AbilityData
    {
        public float HealAmount;
        public bool ScaleAmountToDeltaTU;
        public int tuCost;
        public int maxRange;
        [Tooltip("Damage Types that can be healed")]
        public DamageType[] effectiveTypes;
        public string verbose = "%a healed for %v damage";

        public override bool RequirePreparation => false;

        public override VelmeLio.ExplorationGame.Controller.ExecutableAction GetAction(Actor actor, Cell target)
        {
            return new HealAction(this, actor, target);
        }

        public override List<Cell> GetPossibleTargetCells(Cell center)
        {
            if (usageType == Usage.PassiveSelf)
                return new List<Cell>();
            if(usageType == Usage.TargetSelf)
            {
                List<Cell> list = new List<Cell>();
                list.Add(center);
                return list;
            }
            var bfs = new BFS(Level.Instance.Map.Cells);
            List<Cell> ret = new List<Cell>();
            ret.Add(center);
            // The user's own cell is added first, then the cells found within maxRange search
            // steps that have line of sight to it, using a reach of 1000.
            ret.AddRange(bfs.Search(center, maxRange, (c) => c.HasLineOfSight(center, 1000)));
            return ret;
        }

        public override VelmeLio.ExplorationGame.Controller.ExecutableAction GetPrepareAction(Actor actor, Cell target)
        {
            return GetAction(actor, target);
        }

        public override int GetTimeUnits(bool needPrepare)
        {
            // A passive heal costs no time units; every other usage costs tuCost.
            if (usageType == Usage.PassiveSelf)
                return 0;
            return tuCost;
        }

        public override bool UsableFor(Cell from, Cell to)
        {
            switch (usageType)
            {
                case Usage.PassiveSelf:
                    return false;
                case Usage.TargetSelf:
                    // Compared by Position, so two Cell objects for the same spot count as self.
                    return from.Position == to.Position;
                case Usage.Target:
                    // Unlike target listing, usability limits Euclidean distance to maxRange.
                    return from.DistanceEuclidean(to) <= maxRange && from.HasLineOfSight(to,1000f);
            }
            // A usage value outside the three handled ones logs a warning and is treated as
            // unusable.
            CalviLix.Util.ULog.Log("Usage case not handled: " + usageType, CalviLix.Util.ULog.Verbose.Warning, Id);
            return false;
        }
    }

    public class HealAction : VelmeLio.ExplorationGame.Controller.ExecutableAction
    {
        HealAbilityData m_data;
        Cell m_target;
        Actor m_actor;
        public HealAction(HealAbilityData data, Actor actor, Cell target)
        {
            m_data = data;
            m_actor = actor;
            m_target = target;
        }


        public override void Execute()
        {
            CalviLix.Util.ULog.Log($"Heal Action Execute", CalviLix.Util.ULog.Verbose.Debug, m_actor.Entity.NameId);
            float healAmount = m_data.HealAmount;
            if(m_data.ScaleAmountToDeltaTU)
            {
                // The scaled amount is HealAmount for each time unit of the healer's DeltaTU, so
                // 0.5 with DeltaTU 20 heals 10.
                healAmount =  m_actor.DeltaTU * healAmount;
                CalviLix.Util.ULog.Log($"Delta TU: {m_actor.DeltaTU} Heal: {healAmount}", CalviLix.Util.ULog.Verbose.Normal, m_actor.Entity.NameId);

            }

            var e = m_target.Entity;
            // An empty target cell ends the action at once without healing.
            if (e == null)
            {
                complete();
                return;
            }
            // Only effectiveTypes are passed for removal, and the returned actual amount, not the
            // requested one, drives the feedback below.
            float actual = e.RemoveDamage(healAmount, m_data.effectiveTypes);

            if (actual > 0)
            {
                // Floating text and the achievement update need the entity's Actor, but the combat
                // log line is written even without one.
                if (e.Actor != null)
                {
                    CombatFeedback.PrintHealDamage((int)actual, e.Actor.transform.position);
                    AchievementManager.Instance.Update(Achievement.Type.HEAL, new AchievementHeal.ParamsHeal((int)actual));
                }
                // The amount is floored, and the healer's name, not the target's, goes into the
                // verbose template.
                CombatLog.Log(CombatLog.FormatVerbose(m_data.verbose, Mathf.FloorToInt(actual), m_actor.Entity.Name), "n");
            }
            complete();
        }
    }
}
