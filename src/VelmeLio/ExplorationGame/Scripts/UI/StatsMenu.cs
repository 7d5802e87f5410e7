/*
 * Builds a paged stats menu for the player's human entity with Status, Attributes, Traits and
 * Abilities pages, each filled with KeyValueElement rows through AddElement callbacks. Start
 * builds at once when the player exists; otherwise it waits for the player's OnCreated event,
 * which hands the entity to CreateStatsMenu. After the build, events keep the pages current.
 * Status changes rebuild the Status page, trait and ability changes clear and refill their pages,
 * attribute changes rewrite single rows, and a resource listener rewrites the trust row. OnDestroy
 * undoes these subscriptions through the stored player, entity and delegates.
 */
using UnityEngine;
using UnityEngine.UI;
using CalviLix.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.SceneManagement;
using VelmeLio.ExplorationGame.Scripts;
using CalviLix.Util;
using VelmeLio.Combat;
using VelmeLio.Entity;
using VelmeLio.UINew;
using VelmeLio.DataObjects;
using VelmeLio.Inventory;
using Newtonsoft.Json;

namespace VelmeLio.ExplorationGame.Scripts.UI
{
    public class StatsMenu : UIPagePanel
    {
        UIPanelBase m_statusPage;
        BaseEntity m_entity;
        /// <summary>
        /// Row that the trust listener writes to. updateStatusPage clears the page and adds a new
        /// row each time, so this field is reassigned on every rebuild.
        /// </summary>
        KeyValueElement m_trustRow;
        /// <summary>
        /// Set after the first registration so that later Status rebuilds add no further resource
        /// listeners.
        /// </summary>
        bool m_trustListened;
        Player m_player;
        /// <summary>
        /// Kept so that OnDestroy can hand the same delegate to RemoveResourceChange.
        /// </summary>
        System.Action<int> m_onTrustChange;
        /// <summary>
        /// Multicast delegate that gathers one unsubscribe action per attribute row built by
        /// addAttribute. OnDestroy invokes it once.
        /// </summary>
        System.Action m_removeAttributeListeners;

        /// <summary>
        /// Colour that addHeader embeds into header keys through ColorizedString rich text.
        /// </summary>
        [SerializeField]
        Color m_headingColor;
        private Color HeadingColor => m_headingColor;

        protected override void Start()
        {
            base.Start();
            // Stored for OnDestroy, which needs the player to unsubscribe from OnCreated even when
            // the menu was never built.
            m_player = Game.Instance.Player;

            // If the player is not created yet, building waits for OnCreated.
            if ( Game.Instance.Player.IsCreated )
            {
                ULog.Log( "Player Created", ULog.Verbose.Debug, "StatsMenu" );
                m_entity = Game.Instance.Player.HumanEntity;
                CreateStatsMenu( m_entity );
            }
            else
            {
                ULog.Log( "Player Not Created", ULog.Verbose.Debug, "StatsMenu" );
                // CreateStatsMenu matches the OnCreated signature, so it receives the entity
                // directly and sets m_entity itself.
                Game.Instance.Player.OnCreated += CreateStatsMenu;
            }
        }

        UIPanelBase m_traitPage;
        UIPanelBase m_abilityPage;

        /// <summary>
        /// Rebuilds the whole Abilities page on any change. The changed ability and the added flag
        /// are not read.
        /// </summary>
        private void Characteristics_OnAbilityChanged(Characteristics characteristics, Ability ability, bool added)
        {
            m_abilityPage.Clear();
            updateAbilityPage( characteristics );
        }

        /// <summary>
        /// Same as the ability handler: clears the Traits page and refills it from the current
        /// traits, ignoring which trait changed.
        /// </summary>
        private void Characteristics_OnTraitChanged(Characteristics characteristics, Trait trait, bool added)
        {
            m_traitPage.Clear();
            updateTraitPage( characteristics );
        }

        public void CreateStatsMenu( BaseEntity entity )
        {
            m_entity = entity;
            Characteristics characteristics = entity.Characteristics;

            //
            // Status Page
            m_statusPage = AddPage( "Status" );
            // updateStatusPage clears the page itself, so repeated status events replace the rows
            // rather than append to them.
            entity.OnStatusChange += updateStatusPage;
            updateStatusPage( entity );

            //
            // Attrbute Pages 
            UIPanelBase attributePage = AddPage( "Attributes" );
            // Each lambda receives the row's GameObject and fills it. Every id must resolve to an
            // attribute, since addAttribute reads the result's Name and Value directly.
            attributePage.AddElement( go => addHeader( go, "> Attributes <" ) );
            attributePage.AddElement( go => addAttribute( go, characteristics.GetAttribute( "attribute/fighting" ) ) );
            attributePage.AddElement( go => addAttribute( go, characteristics.GetAttribute( "attribute/evasion" ) ) );
            attributePage.AddElement( go => addAttribute( go, characteristics.GetAttribute( "attribute/accuracy" ) ) );
            attributePage.AddElement( go => addAttribute( go, characteristics.GetAttribute( "attribute/magic" ) ) );
            attributePage.AddElement( go => addAttribute( go, characteristics.GetAttribute( "attribute/speed" ) ) );
            attributePage.AddElement( go => addAttribute( go, characteristics.GetAttribute( "attribute/health" ) ) );
            attributePage.AddElement( go => addAttribute( go, characteristics.GetAttribute( "attribute/damage/melee" ) ) );
            attributePage.AddElement( go => addAttribute( go, characteristics.GetAttribute( "attribute/damage/ranged" ) ) );
            attributePage.AddElement( go => addAttribute( go, characteristics.GetAttribute( "attribute/damage/spell" ) ) );
            // DamageResistance
            Attribute damageResistance = characteristics.GetAttribute( "attribute/resistance" );
            attributePage.AddElement( go => addHeader( go, damageResistance.Name ) );
            // Each child resistance gets its own row at level 1, which addKeyValueElement indents
            // by two spaces. The header above them uses the parent attribute's Name.
            foreach ( var resistance in damageResistance.Children )
            {
                attributePage.AddElement( go => addAttribute( go, resistance, 1 ) );
            }

            m_traitPage = AddPage( "Traits" );
            updateTraitPage( characteristics );

            m_abilityPage = AddPage( "Abilities" );
            updateAbilityPage( characteristics );
            // Registered after the first fill, so these handlers run only for later changes. Each
            // handler clears its page first, because the update methods only append.
            characteristics.OnTraitChanged += Characteristics_OnTraitChanged;
            characteristics.OnAbilityChanged += Characteristics_OnAbilityChanged;

            // Runs only once all four pages have been added.
            SetPosition( 0 );
        }

        /// <summary>
        /// Appends a header and one row per trait without clearing. Callers that rebuild must clear
        /// first, as Characteristics_OnTraitChanged does.
        /// </summary>
        private void updateTraitPage( Characteristics c )
        {
            m_traitPage.AddElement( go => addHeader( go, "> Traits < " ) );
            var list = c.GetTraits();
            foreach ( var trait in list )
            {
                m_traitPage.AddElement( go => addTrait( go, trait ) );
            }
        }
        private void updateAbilityPage( Characteristics c )
        {
            m_abilityPage.AddElement( go => addHeader( go, "> Abilities <" ) );
            // Each ability becomes a non-clickable row whose value reads Passive for passive
            // abilities and is empty otherwise.
            var abilities = c.GetFullAbilityList();
            foreach ( var ability in abilities )
            {
                m_abilityPage.AddElement( go => addAbility( go, ability ) );
            }
        }

        /// <summary>
        /// Rebuilds the Status page from scratch in this order: name, experience, an optional trust
        /// row, condition, status flags and afflictions.
        /// </summary>
        private void updateStatusPage( BaseEntity entity )
        {
            m_statusPage.Clear();
            m_statusPage.AddElement( go => addKeyValue( go, "Name", entity.Name ) );
            m_statusPage.AddElement( go => addKeyValue( go, "Experience", "XXXXXX" ) );

            // The trust row is shown only if the player's resource data contains an entry with id
            // "resource/trust".
            ResourceData resourceData = null;
            // Linear search that stops at the first match, so if several entries share the id,
            // only the first one is shown.
            foreach ( var resource in Game.Instance.Player.InventoryManager.ResourceData )
            {
                if ( resource.Id == "resource/trust" )
                {
                    resourceData = resource;
                    break;
                }
            }
            if ( resourceData != null )
            {
                var trust = m_statusPage.AddElement( go => addKeyValue( go, "Trust", Game.Instance.Player.InventoryManager.GetResource( resourceData ).ToString() ) );
                // One resource change listener, registered on the first build, writes to the
                // current trust row.
                m_trustRow = trust.GetComponent<KeyValueElement>();
                if ( !m_trustListened ) Game.Instance.Player.InventoryManager.OnResourceChange( resourceData, m_onTrustChange = v =>
                {
                    m_trustRow.Value = v.ToString();
                } );
                m_trustListened = true;
            }

            // Condition
            m_statusPage.AddElement( go => addHeader( go, "> Status <" ) );
            // Condition is formatted as a whole percent, so 0.85 reads as 85%.
            m_statusPage.AddElement( go => addKeyValue( go, "Condition", entity.Condition.ToString( "P0" ) ) );
            // Flags are concatenated with trailing spaces; for example, Stunned plus Dead gives
            // "Stunned Dead ". With no flag set, the key is empty and a blank row is still added.
            string status = string.Empty;
            if ( entity.HasStatus( EntityStatus.Stunned ) )
            {
                status += "Stunned ";
            }
            if ( entity.HasStatus( EntityStatus.Unconscious ) )
            {
                status += "Unconscious ";
            }
            if ( entity.HasStatus( EntityStatus.Dead ) )
            {
                status += "Dead ";
            }
            m_statusPage.AddElement( go => addKeyValue( go, status, string.Empty ) );

            m_statusPage.AddElement( go => addHeader( go, "Afflictions" ) );
            // One key-only row is added per affliction string.
            string[] afflictionsStringList = entity.GetAfflictionStringList();
            foreach ( var affliction in afflictionsStringList )
            {
                m_statusPage.AddElement( go => addKeyValue( go, affliction, string.Empty ) );
            }

        }

        /// <summary>
        /// Every row builder in this class disables the row's button, so rows show data but do not
        /// react to clicks.
        /// </summary>
        private void addKeyValue( GameObject element, string key, string value )
        {
            KeyValueElement kv = element.GetComponent<KeyValueElement>();
            kv.Key = key;
            kv.Value = value;
            kv.Button.interactable = false;
        }

        private void addAbility( GameObject element, Ability ability )
        {
            KeyValueElement kv = element.GetComponent<KeyValueElement>();
            kv.Key = ability.ShortDesc;
            kv.Value = ability.IsPassive ? "Passive" : string.Empty;
            kv.Button.interactable = false;
        }


        private void addTrait( GameObject element, Trait trait )
        {
            KeyValueElement kv = element.GetComponent<KeyValueElement>();
            kv.Key = trait.Name;
            kv.Value = string.Empty;
            kv.Button.interactable = false;
        }

        private void addHeader( GameObject element, string value )
        {
            KeyValueElement kv = element.GetComponent<KeyValueElement>();
            // The heading colour travels inside the key as rich text rather than being set on the
            // text component.
            kv.Key = new ColorizedString( value, HeadingColor ).ToColorRichText();
            kv.Value = string.Empty;
            // Make it bigger
            RectTransform rect = kv.transform as RectTransform;
            var sizeDelta = rect.sizeDelta;
            // Only the height is forced to 30 units; the width keeps the prefab's value.
            sizeDelta.y = 30;
            rect.sizeDelta = sizeDelta;
            kv.Button.interactable = false;

        }
        /// <summary>
        /// Seeds the row with the attribute's current value, then keeps it updated through
        /// OnDataChanged. level is passed through for indentation.
        /// </summary>
        private void addAttribute( GameObject go, Attribute attribute, int level = 0 )
        {
            var kv = addKeyValueElement( go, attribute.Name, attribute.Value.ToString(), level );
            // Keeps the row in sync with the attribute; the handler goes when the menu is
            // destroyed.
            System.Action<Attribute> onDataChanged = attr =>
            {
                kv.Value = attr.Value.ToString();
            };
            attribute.OnDataChanged += onDataChanged;
            // The closure holds this particular attribute and handler, so each row's subscription
            // can be removed on its own when m_removeAttributeListeners runs.
            m_removeAttributeListeners += () => attribute.OnDataChanged -= onDataChanged;
        }

        /// <summary>
        /// The player, its entity and inventory outlive the menu, so it leaves their events.
        /// </summary>
        private void OnDestroy()
        {
            // With no player, nothing was subscribed. With no entity, the menu was never built, so
            // only the OnCreated handler needs removing.
            if ( m_player == null ) return;
            m_player.OnCreated -= CreateStatsMenu;
            if ( m_entity == null ) return;
            m_entity.OnStatusChange -= updateStatusPage;
            m_entity.Characteristics.OnTraitChanged -= Characteristics_OnTraitChanged;
            m_entity.Characteristics.OnAbilityChanged -= Characteristics_OnAbilityChanged;
            m_player.InventoryManager.RemoveResourceChange( m_onTrustChange );
            m_removeAttributeListeners?.Invoke();
        }

        /// <summary>
        /// Each level adds two leading spaces: key "Fire" at level 1 has length 4, is padded to
        /// length 6 and becomes "  Fire". Level 0 or below leaves the key unchanged.
        /// </summary>
        private KeyValueElement addKeyValueElement( GameObject go, string key, string value, int level )
        {
            KeyValueElement element = go.GetComponent<KeyValueElement>();
            if ( level > 0 )
            {
                key = key.PadLeft( key.Length + ( level * 2 ), ' ' );
            }
            element.Key = key;
            element.Value = value;
            element.Button.interactable = false;
            return element;
        }
    }
}
