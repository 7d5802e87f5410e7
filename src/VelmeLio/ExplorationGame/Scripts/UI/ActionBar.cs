/*
 * Awake records this bar as the static instance, makes sure a CanvasGroup exists and hides the
 * panel. Configure then swaps in a new action array, clears the panel's elements and adds one
 * element per action, and setupSlot fills each one in as it is created. Show reveals the bar.
 * OnDestroy releases the static instance.
 */
using System;
using CalviLix.UI;
using UnityEngine;
using VelmeLio.DataObjects;
using VelmeLio.UINew;

namespace VelmeLio.ExplorationGame.Scripts.UI
{
    /// <summary>
    /// The player's abilities as a row of slots (KeyValueElement buttons named Action1,
    /// Action2, ...); clicking a slot uses its ability. Hidden until shown.
    /// </summary>
    public class ActionBar : UIPanelBase
    {
        public class ActionbarAbility
        {
            public readonly string Id;
            public readonly string Name;
            public readonly string Description;
            public readonly Action OnUse;
            public readonly AbilityData.Cost TuCost;
            public readonly AbilityData.Cost ResourceCost;

            /// <summary>
            /// resourceCost may be null for an ability that costs no resource.
            /// </summary>
            public ActionbarAbility(string id, string name, string description, Action onUse, AbilityData.Cost tuCost, AbilityData.Cost resourceCost)
            {
                Id = id;
                Name = name;
                Description = description;
                OnUse = onUse;
                TuCost = tuCost;
                ResourceCost = resourceCost;
            }
        }

        private static ActionBar m_instance;
        public static ActionBar Instance => m_instance;

        private ActionbarAbility[] m_actions = new ActionbarAbility[0];
        private CanvasGroup m_group;

        public int ActionCount => m_actions.Length;

        private void Awake()
        {
            m_instance = this;
            m_group = GetComponent<CanvasGroup>();
            // setVisible works only through this group, so one is added when the object has none.
            if (m_group == null) m_group = gameObject.AddComponent<CanvasGroup>();
            setVisible(false);
        }

        public ActionbarAbility GetAction(int index)
        {
            // There is no bounds check: an index outside 0 to ActionCount - 1 throws.
            return m_actions[index];
        }

        public void Show()
        {
            setVisible(true);
        }

        /// <summary>
        /// Replaces the slots; slot i answers number key i + 1 (the tenth answers 0).
        /// </summary>
        public void Configure(ActionbarAbility[] actions)
        {
            // Null becomes an empty array, so ActionCount and GetAction keep working.
            m_actions = actions ?? new ActionbarAbility[0];
            Clear();
            for (int i = 0; i < m_actions.Length; i++)
            {
                // A copy per pass, because a lambda that captured i itself would see its final
                // value once the loop ends.
                int index = i;
                AddElement(go => setupSlot(go, index, m_actions[index]));
            }
        }

        private void setupSlot(GameObject slot, int index, ActionbarAbility action)
        {
            slot.name = "Action" + (index + 1);
            KeyValueElement element = slot.GetComponent<KeyValueElement>();
            element.Key = ((index + 1) % 10) + " " + action.Name;
            // Both costs give "tu res"; with only a resource cost the leading space is trimmed, so
            // it shows "res"; with neither the value is empty.
            string cost = action.TuCost != null ? action.TuCost.ToTMPSpriteAssetText() : string.Empty;
            if (action.ResourceCost != null) cost += " " + action.ResourceCost.ToTMPSpriteAssetText();
            element.Value = cost.Trim();
            element.Button.onClick.AddListener(() =>
            {
                // A null OnUse leaves the click doing nothing.
                if (action.OnUse != null) action.OnUse();
            });

            TooltipContainer tooltip = slot.GetComponent<TooltipContainer>();
            // The slot gets a TooltipContainer if its object has none.
            if (tooltip == null) tooltip = slot.AddComponent<TooltipContainer>();
            tooltip.TooltipString = action.Description;
        }

        private void setVisible(bool visible)
        {
            // Hiding this way keeps the object active, so the bar can still be configured while
            // hidden.
            m_group.alpha = visible ? 1 : 0;
            m_group.interactable = visible;
            m_group.blocksRaycasts = visible;
        }

        private void OnDestroy()
        {
            // This clears the instance only if it is still this bar, so one that registered later
            // is not wiped.
            if (m_instance == this) m_instance = null;
        }
    }
}
