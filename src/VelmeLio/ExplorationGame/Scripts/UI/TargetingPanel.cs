/*
 * Shows a popup about an ability aimed at a target. One half lists the target's name, four
 * attributes, traits, health, armor and afflictions; the other lists the ability's cost, time,
 * damage range, hit chance and affliction chances. Awake registers the instance as the static
 * Instance and closes the popup through a UIPopupToggler. Show stores the target and ability in
 * fields, rebuilds the character half and then the ability half, and opens the popup; Hide only
 * closes it. The ability half reads those fields, so they must be assigned before building.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using VelmeLio.UINew;
using VelmeLio.Entity;
using VelmeLio.Combat;
using VelmeLio.DataObjects;
using CalviLix.UI;

namespace VelmeLio.ExplorationGame.Scripts.UI
{
    public class TargetingPanel : MonoBehaviour
    {
        /// <summary>
        /// Serialized references for the ability half of the popup.
        /// </summary>
        [SerializeField]
        public CanvasGroup
            ability;
        [SerializeField]
        public TextMeshProUGUI
            abilityName;
        [SerializeField]
        public TextMeshProUGUI
            costText,
            timeText;
        [SerializeField]
        public ValueUIElement
            hitChance;
        [SerializeField]
        public ValueIconUIElement
            damageRange;
        [SerializeField]
        public UIPanelBase
            afflictionChanceLayout;
        /// <summary>
        /// Enemy half of the popup. Its CanvasGroup alpha drops to 0 when there is no target.
        /// </summary>
        [SerializeField]
        public CanvasGroup
            enemy;
        [SerializeField]
        public TextMeshProUGUI
            targetName;
        [SerializeField]
        public UIPanelBase
            traitPanel;
        [SerializeField]
        public UIPanelBase
            attributePanel,
            afflictionPanel;

        /// <summary>
        /// Fill comes from the target's Condition and the text from its remaining health. The icon
        /// is set once in Start.
        /// </summary>
        [SerializeField]
        public ValueIconBarElement
            healthbar;
        /// <summary>
        /// Shows as many icons as the integer part of the target's armor attribute.
        /// </summary>
        [SerializeField]
        public IconRepeater
            armorIcons;

        private Entity.BaseEntity m_entity;
        private Ability m_ability;

        UIPopupToggler m_toggler;

        /// <summary>
        /// Holds whichever instance ran Awake last.
        /// </summary>
        static TargetingPanel m_instance;
        private Canvas canvas;

        void Awake()
        {
            m_instance = this;
            m_toggler = GetComponentInChildren<UIPopupToggler>();
            // Closed at load, so the panel appears only after Show is called.
            m_toggler.EnablePopup( false, false );
            canvas = GetComponent<Canvas>();
        }
        public static TargetingPanel Instance => m_instance;

        private void Start()
        {
            // The health icon is looked up in attribute data by the same id that updateStatusPanel
            // reads.
            healthbar.Icon = DataObjects.AttributeData.Loader.Instance.GetData( "attribute/health" ).icon.name;
        }

        public void Show( Entity.BaseEntity target, Ability ability )
        {
            // Set before building: CreateAbilityStatsDisplay reads m_ability for the combat
            // resolve and m_entity for the advantage, and updateAfflictions reads m_entity.
            m_entity = target;
            m_ability = ability;
            CreateCharacterStatsDisplay( target );
            CreateAbilityStatsDisplay( ability, target );
            m_toggler.EnablePopup( true, true );
        }

        public void Hide()
        {
            m_toggler.EnablePopup( false, false );
        }

        private void CreateAbilityStatsDisplay( Ability ability, Entity.BaseEntity target )
        {
            afflictionChanceLayout.Clear();
            abilityName.text = ability.ShortDesc;

            // Cost text appears only for a positive resource cost; zero leaves it empty. The time
            // cost below is always shown.
            if ( ability.ResourceCost > 0 )
            {
                costText.text = new DataObjects.AbilityData.Cost( ability.ResourceCost.ToString(), ability.ResourceType.icon_ ).ToTMPSpriteAssetText();
            }
            else
            {
                costText.text = string.Empty;
            }

            timeText.text = new DataObjects.AbilityData.Cost( ability.GetTimeUnits().ToString(), DataObjects.AbilityData.Cost.TimeUnitIcon ).ToTMPSpriteAssetText();

            afflictionChanceLayout.Clear();

            if ( ability.IsCombatAbility )
            {
                // When IsCombatAbility is true, Data must be CombatAbilityData, because the cast
                // result is dereferenced below.
                DataObjects.CombatAbilityData combatAbilityData = ability.Data as DataObjects.CombatAbilityData;
                Entity.BaseEntity player = Game.Instance.Player.HumanEntity;
                // Damage is scaled by the player's multiplier and rounded by F0: a minimum of 4
                // and maximum of 10 with multiplier 1.5 show "6-15".
                float dmgMul = combatAbilityData.GetDamageMultiplier( player );
                damageRange.Value = ( combatAbilityData.minDamage * dmgMul ).ToString( "F0" ) + "-" + ( combatAbilityData.maxDamage * dmgMul ).ToString( "F0" );
                // Uses the icon of the resistance attribute that matches the ability's damage
                // type.
                damageRange.Icon = DataObjects.AttributeData.Loader.Instance.GetData( Characteristics.AttributeId.GetDamageResistanceId( combatAbilityData.DamageType ) ).icon.name;

                // Runs a full combat resolve from the player to the target at the cell under the
                // cursor, but only the chance to hit is shown here, as a whole percent (0.75 reads
                // 75%).
                CombatResult combatResult = CombatSolver.ResolveCombat( player, m_ability.Data as CombatAbilityData, target, ClayInput.GetCellOnCursor() );
                hitChance.Value = combatResult.ChanceToHit.ToString( "P0" );
                if ( combatAbilityData.Afflictions != null )
                {
                    foreach ( Affliction.Data affliction in combatAbilityData.Afflictions )
                    {
                        // Each affliction's chance comes from the player's advantage over the
                        // target for that affliction's advantage and disadvantage attributes. It
                        // is shown as a percent next to an icon chosen by affliction type and
                        // damage type.
                        int advantage = CombatSolver.CalculateAdvantage(
                            Game.Instance.Player.HumanEntity, m_entity, affliction.AfflictionAdvantage, affliction.AfflictionDisadvantage
                        );
                        float chance = CombatSolver.GetAfflictionChance( affliction, advantage );
                        afflictionChanceLayout.AddElement(
                            x => addValueIconUIElement( x
                                , AfflictionIcons.FromType( affliction.AfflictionType, combatAbilityData.DamageType )
                                , chance.ToString( "P0" )
                            ) );
                    }
                }
            }
            else
            {
                // Non-combat abilities show no damage range and no hit chance.
                damageRange.Clear();
                hitChance.Value = string.Empty;
            }
        }

        /// <summary>
        /// The health text is max health minus accumulated damage, so a max of 20 with 7 damage
        /// shows 13. The bar fill uses Condition directly.
        /// </summary>
        private void updateStatusPanel( Entity.BaseEntity entity )
        {
            int health;
            RoundableFloat maxhealth = entity.Characteristics.GetAttribute( "attribute/health" ).Value;

            health = ( maxhealth.Integer - entity.TotalDamage );

            healthbar.fillValue = entity.Condition;
            healthbar.Value = health.ToString();

            armorIcons.Value = entity.Characteristics.GetAttribute( "attribute/armor" ).Value.Integer;

            // Afflictions are read from m_entity rather than the parameter; the two are the same
            // entity when this is reached through Show.
            updateAfflictions();
        }

        private void updateAfflictions()
        {
            // Lists the afflictions as they stand at this call. Nothing here subscribes to later
            // changes.
            afflictionPanel.Clear();
            var afflictions = m_entity.GetAfflictions();
            foreach ( IAffliction aff in afflictions )
            {
                afflictionPanel.AddElement( go => addAffliction( go, aff ) );
            }
        }

        private void addAffliction( GameObject go, IAffliction aff )
        {
            // Copies duration, magnitude, icon and the negative flag onto the status effect
            // element.
            StatusEffectUIElement e = go.GetComponent<StatusEffectUIElement>();
            e.DurationText = aff.Duration.ToString();
            e.ValueText = aff.Magnitude.ToString();           
            e.Icon = aff.Icon;
            e.IsNegativeEffect = aff.isNegativeEffect;
        }

        private void Characteristics_OnTraitChanged( Characteristics characteristics, Trait trait, bool added )
        {
            traitPanel.Clear();
            updateTraitPanel( m_entity );
        }

        /// <summary>
        /// Appends four attribute icons with their values. The values are read once and do not
        /// update afterwards.
        /// </summary>
        private void updateAttributes( Entity.BaseEntity entity )
        {
            Characteristics c = entity.Characteristics;

            attributePanel.AddElement( go => addAttribute( go, c.GetAttribute( "attribute/fighting" ) ) );
            attributePanel.AddElement( go => addAttribute( go, c.GetAttribute( "attribute/evasion" ) ) );
            attributePanel.AddElement( go => addAttribute( go, c.GetAttribute( "attribute/accuracy" ) ) );
            attributePanel.AddElement( go => addAttribute( go, c.GetAttribute( "attribute/speed" ) ) );
        }

        public void CreateCharacterStatsDisplay( Entity.BaseEntity entity )
        {
            attributePanel.Clear();
            traitPanel.Clear();

            // With no target, the attribute and trait panels are cleared and the enemy half is
            // hidden by alpha; the other fields keep their previous contents.
            if ( entity == null )
            {
                enemy.alpha = 0;
                return;
            }
            else
            {
                enemy.alpha = 1;

                targetName.text = entity.Name;

                // Order of the rebuild: attributes, traits, then health, armor and afflictions.
                updateAttributes( entity );
                updateTraitPanel( entity );
                updateStatusPanel( entity );
            }
        }

        private void updateTraitPanel( Entity.BaseEntity entity )
        {
            traitPanel.Clear();
            Trait[] traits = entity.Characteristics.GetTraits();

            foreach ( var t in traits )
            {
                traitPanel.AddElement( go => addTrait( go, t ) );
            }
        }

        private void addTrait( GameObject element, Trait trait )
        {
            // A trait without an icon still gets an element. addIconUIElement then leaves that
            // element's existing icon untouched.
            if ( trait.Data.icon != null )
            {
                addIconUIElement(element, trait.Data.icon.name);
            }
            else
            {
                addIconUIElement(element, null);
            }
        }

        private void addAttribute( GameObject go, Attribute attribute )
        {
            log( "Add attribute: " + attribute.Name, CalviLix.Util.ULog.Verbose.Debug );

            // Every attribute shown here needs an Icon, since its name is read.
            addValueIconUIElement(go, attribute.Icon.name, attribute.Value.ToString());
        }

        private IconUIElement addIconUIElement( GameObject go, string icon )
        {
            IconUIElement element = go.GetComponent<IconUIElement>();
            if ( icon != null )
            {
                element.Icon = icon;
            }
            return element;
        }

        private ValueIconUIElement addValueIconUIElement( GameObject go, string iconName, string value)
        {
            ValueIconUIElement element = go.GetComponent<ValueIconUIElement>();
            element.Icon = iconName;
            element.Value = value;
            return element;
        }

        /// <summary>
        /// Logs under the CharacterStats tag, at Debug level unless another level is given.
        /// </summary>
        private void log( string s, CalviLix.Util.ULog.Verbose v = CalviLix.Util.ULog.Verbose.Debug )
        {
            CalviLix.Util.ULog.Log( s, v, "CharacterStats" );
        }
    }
}
