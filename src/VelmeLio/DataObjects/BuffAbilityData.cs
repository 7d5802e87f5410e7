/*
 * Ability that places timed buffs on an occupied cell within range. GetPossibleTargetCells walks
 * the level map breadth-first from the user's cell and keeps the cells that pass UsableFor.
 * GetAction and GetPrepareAction both build a BuffAction, since there is no preparation step.
 * BuffAction.Execute adds up to two afflictions to the target entity, one for the trait list and
 * one for the augment, both lasting duration, and then signals completion.
 */
using System.Collections.Generic;
using UnityEngine;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.ExplorationGame;


namespace VelmeLio.DataObjects
{
    [CreateAssetMenu(fileName = "newAbility", menuName = "VelmeLio/Ability/Buff")]
    public class BuffAbilityData : AbilityData
    {
        public int maxRange;
        public int timeUnits = 10;
        public int duration = 10;
        public TraitData[] buffTraits;
        public CombatAbilityAugment augmentData;

        public override bool RequirePreparation => false;

        public override VelmeLio.ExplorationGame.Controller.ExecutableAction GetAction(Actor actor, Cell target)
        {
            return new BuffAction(actor, target, this);
        }

        public override List<Cell> GetPossibleTargetCells(Cell center)
        {
            BFS b = new BFS(Level.Instance.Map.Cells);
            // The search depth is maxRange + 1, while UsableFor still caps Euclidean distance at
            // maxRange; for example, maxRange 3 searches 4 steps but keeps only cells at 3.0 or
            // closer that hold an entity.
            return b.Search(center, maxRange + 1, (c) => UsableFor(center, c));
        }

        public override VelmeLio.ExplorationGame.Controller.ExecutableAction GetPrepareAction(Actor actor, Cell target)
        {
            return GetAction(actor, target);
        }

        public override int GetTimeUnits(bool needPrepare)
        {
            // The cost is timeUnits whether or not preparation is asked for.
            return timeUnits;
        }

        public override bool UsableFor(Cell from, Cell to)
        {
            return to.DistanceEuclidean(from) <= maxRange && to.IsOccupied;
        }

        public class BuffAction : VelmeLio.ExplorationGame.Controller.ExecutableAction
        {
            BuffAbilityData m_ability;
            Actor m_actor;
            Cell m_target;
            public BuffAction(Actor a, Cell c, BuffAbilityData ability)
            {
                m_actor = a;
                m_target = c;
                m_ability = ability;
            }

            public override void Execute()
            {
                int duration = m_ability.duration;
                BaseEntity target = m_target.Entity;
                if (target != null)
                {
                    // Traits and augment are independent: an asset with both adds two afflictions,
                    // and one with an empty trait list and no augment adds none.
                    if (m_ability.buffTraits.Length > 0)
                    {
                        m_target.Entity.AddAffliction(new Combat.BuffAffliction(target, new Combat.BuffAffliction.Params(m_ability.ShortDesc, duration, m_ability.buffTraits)));
                    }
                    if(m_ability.augmentData != null)
                    {
                        m_target.Entity.AddAffliction(new Combat.AbilityAugmentAffliction(target, new Combat.AbilityAugmentAffliction.Params(m_ability.ShortDesc, duration, m_ability.augmentData)));
                    }
                }
                else
                {
                    // An empty target cell only logs an error; the action still completes below.
                    CalviLix.Util.ULog.Log("BuffAction has Null Entity! for cell " + m_target.Position, CalviLix.Util.ULog.Verbose.Error);
                }

                // Completion goes through the LevelLoader.Wait(0) callback instead of a direct
                // complete() call, and it is reached from both branches, so the caller is told the
                // action finished either way.
                LevelLoader.Wait(0).OnComplete((done) =>
                {
                    complete();
                });
            }
        }
    }

}
