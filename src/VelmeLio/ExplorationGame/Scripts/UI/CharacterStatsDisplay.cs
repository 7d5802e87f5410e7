/*
 * Shows the player's entity in a character panel: name, portrait, health bar, armor, clay, trust,
 * afflictions, traits and a fixed list of attributes. Start builds the panel at once if the player
 * exists; otherwise it waits for the player's OnCreated event. Once built, the display listens for
 * entity status changes, trait changes, clay and trust changes, and each attribute's data changes.
 * On each status or resource change it clears and rebuilds the status and affliction panels.
 * Traits are rebuilt whenever one changes, and attribute elements update in place. OnDestroy
 * removes these listeners.
 */
using CalviLix.UI;
using CalviLix.Util;
using VelmeLio.Combat;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using Attribute = VelmeLio.Entity.Attribute;
using VelmeLio.Inventory;
using VelmeLio.UINew;
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VelmeLio.ExplorationGame.Scripts.UI
{
    public class CharacterStatsDisplay : MonoBehaviour
    {
        public Image portrait;
        public TextMeshProUGUI characterNameText;

        public UIPanelBase statusPanel;

        public UIPanelBase traitPanel;

        public UIPanelBase attributePanel;

        public UIPanelBase afflictionPanel;

        public ValueIconBarElement healthbar;
        [SerializeField] private Transform characterInfoPanel;
        /// <summary>
        /// Null until CreateCharacterStatsDisplay runs; OnDestroy uses that to tell whether entity
        /// listeners were attached.
        /// </summary>
        private BaseEntity m_entity;
        private Player m_player;
        /// <summary>
        /// Kept so the single delegate registered for both clay and trust can be removed in
        /// OnDestroy.
        /// </summary>
        private Action<int> m_onResourceChange;
        /// <summary>
        /// Collects one removal action per attribute listener added in addAttribute.
        /// </summary>
        private Action m_removeAttributeListeners;

        protected virtual void Start()
        {
            healthbar.Icon = AttributeData.Loader.Instance.GetData("attribute/health").icon.name;
            // Stored so OnDestroy can reach the player without going through Game.Instance; if
            // Start never ran, this stays null and OnDestroy does nothing.
            m_player = Game.Instance.Player;
            if (Game.Instance.Player.IsCreated)
            {
                ULog.Log("Player Created", ULog.Verbose.Debug, "StatsMenu");
                m_entity = Game.Instance.Player.HumanEntity;

                CreateCharacterStatsDisplay(m_entity);
            }
            else
            {
                ULog.Log("Player Not Created", ULog.Verbose.Debug, "StatsMenu");
                // OnCreated hands the new entity to CreateCharacterStatsDisplay, which then builds
                // the whole display.
                Game.Instance.Player.OnCreated += CreateCharacterStatsDisplay;
            }
            SetTooltip(characterInfoPanel.gameObject, "Click portrait to open and close additional statistics.");
        }

        /// <summary>
        /// Called for the first build, on every entity status change and on every clay or trust
        /// change, so it clears the panel before adding elements again.
        /// </summary>
        private void updateStatusPanel(BaseEntity entity)
        {
            statusPanel.Clear();

            // Health 
            var c = entity.Characteristics;
            // The health value shown is the health attribute minus total damage. For example,
            // health 20 with 7 damage shows 13. The bar fill comes separately from
            // entity.Condition.
            int health = entity.Characteristics.GetAttribute("attribute/health").Value.Integer - entity.TotalDamage;
            healthbar.fillValue = entity.Condition;
            healthbar.Value = (health).ToString();

            // armor
            statusPanel.AddElement(go =>
            {
                ValueIconUIElement armorElement = addValueIconUIElement(go, c.GetAttribute("attribute/armor").Icon.name, c.GetAttribute("attribute/armor").Value.Integer.ToString());
                SetTooltip(go, c.GetAttribute("attribute/armor").Description);
            });

            // clay
            var clay = ResourceData.Loader.Instance.GetData("resource/clay");
            statusPanel.AddElement(go =>
            {
                ValueIconUIElement clayElement = addValueIconUIElement(go, clay.icon_.name, Game.Instance.Player.InventoryManager.GetResource(clay).ToString());
                SetTooltip(go, clay.Description);
            });

            // Trust
            var trust = ResourceData.Loader.Instance.GetData("resource/trust");
            statusPanel.AddElement(go =>
            {
                ValueIconUIElement trustElement = addValueIconUIElement(go, trust.icon_.name, Game.Instance.Player.InventoryManager.GetResource(trust).ToString());
                SetTooltip(go, trust.Description);
            });

            // Afflictions are rebuilt with the status panel, so they refresh on the same events.
            updateAfflictions();
        }

        private void updateAfflictions()
        {
            // Reads m_entity rather than a parameter, so m_entity must be set before this runs.
            afflictionPanel.Clear();
            var afflictions = m_entity.GetAfflictions();
            foreach (IAffliction aff in afflictions)
            {
                afflictionPanel.AddElement(go =>
                {
                    addAffliction(go, aff);
                });
            }
        }

        private void addAffliction(GameObject go, IAffliction aff)
        {
            var statusEffectElement = go.GetComponent<StatusEffectUIElement>();
            statusEffectElement.DurationText = aff.Duration.ToString();
            statusEffectElement.ValueText = aff.Magnitude.ToString();
            statusEffectElement.Icon = aff.Icon;
            statusEffectElement.IsNegativeEffect = aff.isNegativeEffect;
            SetTooltip(go, aff.Description);
        }

        /// <summary>
        /// Any trait being added or removed rebuilds the whole trait panel from m_entity, whichever
        /// trait changed.
        /// </summary>
        private void Characteristics_OnTraitChanged(Characteristics characteristics, Trait trait, bool added)
        {
            traitPanel.Clear();
            updateTraitPanel(m_entity);
        }

        /// <summary>
        /// Does not clear the attribute panel. It runs once per CreateCharacterStatsDisplay call,
        /// and the elements update themselves afterwards.
        /// </summary>
        private void updateAttributes(BaseEntity entity)
        {
            var c = entity.Characteristics;
            attributePanel.AddElement(go =>
            {
                addAttribute(go, c.GetAttribute("attribute/fighting"));
            });
            attributePanel.AddElement(go =>
            {
                addAttribute(go, c.GetAttribute("attribute/evasion"));
            });
            attributePanel.AddElement(go =>
            {
                addAttribute(go, c.GetAttribute("attribute/accuracy"));
            });
            attributePanel.AddElement(go =>
            {
                addAttribute(go, c.GetAttribute("attribute/magic"));
            });
            attributePanel.AddElement(go =>
            {
                addAttribute(go, c.GetAttribute("attribute/speed"));
            });
            attributePanel.AddElement(go =>
            {
                addAttribute(go, c.GetAttribute("attribute/health"));
            });
            attributePanel.AddElement(go =>
            {
                addAttribute(go, c.GetAttribute("attribute/damage/melee"));
            });
            attributePanel.AddElement(go =>
            {
                addAttribute(go, c.GetAttribute("attribute/damage/ranged"));
            });
            attributePanel.AddElement(go =>
            {
                addAttribute(go, c.GetAttribute("attribute/damage/spell"));
            });
        }


        public void CreateCharacterStatsDisplay(BaseEntity entity)
        {
            // Set first because updateStatusPanel reaches updateAfflictions, which reads m_entity.
            m_entity = entity;

            characterNameText.text = entity.Name;
            portrait.sprite = entity.Portrait;

            updateAttributes(entity);

            updateTraitPanel(entity);

            updateStatusPanel(entity);
            // Subscribed only after the first build, so that build runs exactly once here.
            m_entity.OnStatusChange += updateStatusPanel;

            m_entity.Characteristics.OnTraitChanged += Characteristics_OnTraitChanged;

            // The changed amount is ignored; any clay or trust change rebuilds the full status
            // panel, which reads the current values from the inventory.
            m_onResourceChange = (x) =>
            {
                updateStatusPanel(m_entity);
            };
            Game.Instance.Player.InventoryManager.OnResourceChange(ResourceData.Loader.Instance.GetData("resource/clay"), m_onResourceChange);

            Game.Instance.Player.InventoryManager.OnResourceChange(ResourceData.Loader.Instance.GetData("resource/trust"), m_onResourceChange);


        }

        /// <summary>
        /// The player, its entity and inventory outlive the display, so it leaves their events.
        /// </summary>
        private void OnDestroy()
        {
            if (m_player == null) return;
            m_player.OnCreated -= CreateCharacterStatsDisplay;
            // If the entity was never created, only the OnCreated handler was attached, so there
            // is nothing more to remove.
            if (m_entity == null) return;
            m_entity.OnStatusChange -= updateStatusPanel;
            m_entity.Characteristics.OnTraitChanged -= Characteristics_OnTraitChanged;
            m_player.InventoryManager.RemoveResourceChange(m_onResourceChange);
            // Null when no attribute listener was added.
            m_removeAttributeListeners?.Invoke();
        }

        /// <summary>
        /// Appends without clearing; a caller that rebuilds clears traitPanel first, as
        /// Characteristics_OnTraitChanged does.
        /// </summary>
        private void updateTraitPanel(BaseEntity entity)
        {
            var traits = entity.Characteristics.GetTraits();
            foreach (Trait t in traits)
            {
                traitPanel.AddElement(go => { addTrait(go, t); });
            }
        }

        private void addTrait(GameObject element, Trait trait)
        {
            // A trait with no icon passes null, which leaves whatever icon the element already
            // shows.
            if (trait.Data.icon != null)
            {
                addIconUIElement(element, trait.Data.icon.name);
            }
            else
            {
                addIconUIElement(element, null);
            }

            SetTooltip(element, trait.Description);
        }

        private void addAttribute(GameObject go, Attribute attribute)
        {
            log("Add attribute: " + attribute.Name, ULog.Verbose.Debug);
            ValueIconUIElement element = addValueIconUIElement(go, attribute.Icon.name, attribute.Value.ToString());
            // Each attribute element follows later value changes by itself, so attributes are
            // never rebuilt; the listener goes when the display is destroyed.
            Action<Attribute> onDataChanged = (attr) =>
            {
                element.Value = attr.Value.ToString();
            };
            attribute.OnDataChanged += onDataChanged;
            // Each closure captures its own attribute and handler, so invoking
            // m_removeAttributeListeners detaches exactly the handlers attached here.
            m_removeAttributeListeners += () => attribute.OnDataChanged -= onDataChanged;
            SetTooltip(go, attribute.Description);
        }

        private IconUIElement addIconUIElement(GameObject go, string icon)
        {
            IconUIElement iconElement = go.GetComponent<IconUIElement>();
            if (icon != null)
            {
                iconElement.Icon = icon;
            }
            return iconElement;
        }

        private ValueIconUIElement addValueIconUIElement(GameObject go, string iconName, string value)
        {
            ValueIconUIElement element = go.GetComponent<ValueIconUIElement>();
            element.Icon = iconName;
            element.Value = value;
            return element;
        }

        private void log(string s, ULog.Verbose v = ULog.Verbose.Debug)
        {
            ULog.Log(s, v, "CharacterStats");
        }

        private void SetTooltip(GameObject element, string tooltipString)
        {
            // Reuses an existing TooltipContainer, so calling this again on the same object
            // replaces the text instead of adding another component.
            var tooltip = element.GetComponent<TooltipContainer>();

            if (tooltip == null)
            {
                tooltip = element.gameObject.AddComponent<TooltipContainer>();
            }
            tooltip.TooltipString = tooltipString;
        }
    }
}
