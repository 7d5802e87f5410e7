using System.Collections.Generic;
using VelmeLio.DataObjects;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Controller;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.Inventory;

namespace VelmeLio.Entity
{
    /// <summary>
    /// An ability an entity has learned. It works on its own copy of the data, so augments change
    /// this entity's ability only. Data that requires preparation alternates between its
    /// preparation step and its action.
    /// </summary>
    public class Ability
    {
        private string m_id;
        private AbilityData m_data;
        private bool m_prepared;

        public Ability(AbilityData data)
        {
            m_id = data.Id;
            m_data = UnityEngine.Object.Instantiate(data);
        }

        public string Id => m_id;
        public string ShortDesc => m_data.ShortDesc;
        public AbilityData Data => m_data;
        public bool IsPassive => m_data.usageType == AbilityData.Usage.PassiveSelf;
        public bool IsCombatAbility => m_data is CombatAbilityData;
        public ResourceData ResourceType => m_data.resourceType;
        public int ResourceCost => m_data.resourceCost;

        private bool NeedPrepare => m_data.RequirePreparation && !m_prepared;

        /// <summary>
        /// The time units of the step that GetAction gives next.
        /// </summary>
        public int GetTimeUnits()
        {
            return m_data.GetTimeUnits(NeedPrepare);
        }

        /// <summary>
        /// The preparation step while the ability is not prepared, else the action itself. The
        /// resource cost of that step is charged when it executes.
        /// </summary>
        public ExecutableAction GetAction(Actor actor, Cell target)
        {
            bool prepare = NeedPrepare;
            ExecutableAction action = prepare ? m_data.GetPrepareAction(actor, target) : m_data.GetAction(actor, target);
            return new AbilityAction(this, actor, action, prepare);
        }

        public bool UsableFor(Cell from, Cell to)
        {
            return m_data.UsableFor(from, to);
        }

        public List<Cell> GetPossibleTargetCells(Cell center)
        {
            return m_data.GetPossibleTargetCells(center);
        }

        /// <summary>
        /// How deadly the ability is per time unit; abilities that deal no damage give 0.
        /// </summary>
        public int EvaluateLethality()
        {
            var combat = m_data as CombatAbilityData;
            return combat != null ? combat.GetLethality() : 0;
        }

        /// <summary>
        /// True when the data is a combat ability that accepts the augment.
        /// </summary>
        public bool Augment(CombatAbilityAugment augment)
        {
            var combat = m_data as CombatAbilityData;
            if (combat == null || !combat.AcceptAugment(augment))
                return false;
            augment.Augment(combat);
            return true;
        }

        public void RemoveAugment(CombatAbilityAugment augment)
        {
            var combat = m_data as CombatAbilityData;
            if (combat != null)
                combat.RemoveAugment(augment);
        }

        /// <summary>
        /// Only the player has an inventory: other actors use abilities for free. Without enough of
        /// the resource nothing is charged and false is returned.
        /// </summary>
        private bool charge(Actor actor, bool prepare)
        {
            int cost = m_data.GetResourceCost(prepare);
            if (cost <= 0 || m_data.resourceType == null || actor == null)
                return true;
            Player player = Game.Instance.Player;
            if (!player.IsCreated || actor.Entity != player.HumanEntity)
                return true;
            if (player.InventoryManager.ConsumeResource(m_data.resourceType, cost))
                return true;
            CombatLog.Log("Not enough", "w", m_data.resourceType.ShortDesc, "v", "for", "w", ShortDesc, "v");
            return false;
        }

        /// <summary>
        /// Charges the cost, then runs the step. When the cost can't be paid it only logs and does
        /// not complete, so the turn is not spent.
        /// </summary>
        private class AbilityAction : ExecutableAction
        {
            private Ability m_ability;
            private Actor m_actor;
            private ExecutableAction m_action;
            private bool m_prepare;

            public AbilityAction(Ability ability, Actor actor, ExecutableAction action, bool prepare)
            {
                m_ability = ability;
                m_actor = actor;
                m_action = action;
                m_prepare = prepare;
            }

            public override void Execute()
            {
                if (!m_ability.charge(m_actor, m_prepare))
                    return;
                // Preparing readies the ability; using it spends the preparation.
                m_ability.m_prepared = m_prepare;
                m_action.OnComplete(complete).Execute();
            }
        }
    }
}
