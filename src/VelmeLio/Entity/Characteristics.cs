using System;
using System.Collections.Generic;
using System.Text;
using CalviLix.Util;
using UnityEngine;
using VelmeLio.Combat;
using VelmeLio.DataObjects;
using VelmeLio.ExplorationGame;

namespace VelmeLio.Entity
{
    /// <summary>
    /// An entity's attributes by id, its traits and its abilities.
    /// </summary>
    public class Characteristics
    {
        /// <summary>
        /// An attribute id, usable wherever a string id is.
        /// </summary>
        public struct AttributeId
        {
            private string m_id;

            public AttributeId(string id)
            {
                m_id = id;
            }

            /// <summary>
            /// E.g. DamageType.Burn gives "attribute/resistance/burn".
            /// </summary>
            public static AttributeId GetDamageResistanceId(DamageType type)
            {
                return new AttributeId("attribute/resistance/" + type.ToString().ToLower());
            }

            public static implicit operator string(AttributeId id) => id.m_id;
            public override string ToString() => m_id;
        }

        private const string TRAIT_FOLDER = "Data/Traits";

        private readonly Dictionary<string, Attribute> m_attributes = new Dictionary<string, Attribute>();
        private readonly List<Trait> m_traits = new List<Trait>();
        private readonly List<Ability> m_abilities = new List<Ability>();

        public event Action<Characteristics, Trait, bool> OnTraitChanged;
        public event Action<Characteristics, Ability, bool> OnAbilityChanged;

        public Attribute GetAttribute(string id)
        {
            if (id == null)
                return null;
            m_attributes.TryGetValue(id, out Attribute a);
            return a;
        }

        /// <summary>
        /// Replaces the attribute under the id; modifiers of held traits carry over to the new one.
        /// </summary>
        public Attribute SetAttribute(string id, Attribute attribute)
        {
            m_attributes[id] = attribute;
            foreach (var t in m_traits)
                foreach (var m in t.Modifiers)
                    if (m.Key == id)
                        attribute.UpdateModifier(m.Value);
            return attribute;
        }

        /// <summary>
        /// Rolls a character template's attributes on its scale of 0 to 5 points: base value plus
        /// points times progression rate (only the base for one that can't progress).
        /// </summary>
        public void RandomizeAttributes()
        {
            var attributes = new CharacterTemplate.CharacterAttributes();
            foreach (var v in new[] { attributes.fighting, attributes.evasion, attributes.accuracy, attributes.magic, attributes.health, attributes.speed, attributes.armor })
            {
                AttributeData data = v.Attribute;
                if (data == null)
                    continue;
                int points = data.canProgress ? UnityEngine.Random.Range(0, 6) : 0;
                SetAttribute(data.Id, new Attribute(data, data.baseValue + points * data.progressionRate, data.defaultRounding, 0, RoundableFloat.DefaultFormat.Number));
            }
        }

        #region Traits

        public bool HasTrait(string id)
        {
            return findTrait(id) != null;
        }

        /// <summary>
        /// How many of the given trait ids this entity holds; null counts none.
        /// </summary>
        public int GetTraitCount(string[] ids)
        {
            int count = 0;
            if (ids != null)
                foreach (var id in ids)
                    if (HasTrait(id))
                        count++;
            return count;
        }

        public Trait[] GetTraits()
        {
            return m_traits.ToArray();
        }

        /// <summary>
        /// Switching a trait on applies its attribute modifiers and grants its abilities the entity
        /// lacks; switching it off undoes exactly that. Setting the state it already has does
        /// nothing.
        /// </summary>
        public void SetTrait(string id, bool on)
        {
            Trait trait = findTrait(id);
            if (on == (trait != null))
                return;

            if (on)
            {
                TraitData data = Array.Find(Resources.LoadAll<TraitData>(TRAIT_FOLDER), d => d.Id == id);
                if (data == null)
                {
                    ULog.Log("Unknown trait: " + id, ULog.Verbose.Error, "Characteristics");
                    return;
                }
                trait = new Trait(data);
                m_traits.Add(trait);
                if (data.attributeModifiers != null)
                {
                    foreach (var am in data.attributeModifiers)
                    {
                        // A copy per entity, so the asset's modifier is never shared or changed.
                        var modifier = new Attribute.Modifier(am.modifier.multiplier, am.modifier.addition);
                        trait.Modifiers.Add(new KeyValuePair<string, Attribute.Modifier>(am.attribute.Id, modifier));
                        GetAttribute(am.attribute.Id)?.UpdateModifier(modifier);
                    }
                }
                if (data.grantedAbility != null)
                {
                    foreach (var ad in data.grantedAbility)
                    {
                        if (GetAbility(ad.Id) == null)
                            trait.GrantedAbilities.Add(AddAbility(ad));
                    }
                }
            }
            else
            {
                m_traits.Remove(trait);
                foreach (var m in trait.Modifiers)
                    GetAttribute(m.Key)?.RemoveModifier(m.Value);
                foreach (var a in trait.GrantedAbilities)
                    removeAbility(a);
            }

            OnTraitChanged?.Invoke(this, trait, on);
        }

        private Trait findTrait(string id)
        {
            return m_traits.Find(t => t.Data.Id == id);
        }

        #endregion

        #region Abilities

        /// <summary>
        /// Learns the ability; one already known by that id is returned as it is.
        /// </summary>
        public Ability AddAbility(AbilityData data)
        {
            Ability ability = GetAbility(data.Id);
            if (ability != null)
                return ability;
            ability = new Ability(data);
            m_abilities.Add(ability);
            OnAbilityChanged?.Invoke(this, ability, true);
            return ability;
        }

        private void removeAbility(Ability ability)
        {
            if (m_abilities.Remove(ability))
                OnAbilityChanged?.Invoke(this, ability, false);
        }

        public Ability GetAbility(string id)
        {
            return m_abilities.Find(a => a.Id == id);
        }

        public Ability[] GetFullAbilityList()
        {
            return m_abilities.ToArray();
        }

        public Ability[] GetPassiveAbilityList()
        {
            return m_abilities.FindAll(a => a.IsPassive).ToArray();
        }

        public Ability[] GetActiveAbilityList()
        {
            return m_abilities.FindAll(a => !a.IsPassive).ToArray();
        }

        /// <summary>
        /// The active abilities that can be used from one cell on the other.
        /// </summary>
        public Ability[] GetUsableAbilityList(Cell from, Cell to)
        {
            return m_abilities.FindAll(a => !a.IsPassive && a.UsableFor(from, to)).ToArray();
        }

        #endregion

        /// <summary>
        /// Attributes (children indented), traits and abilities, under coloured headings.
        /// </summary>
        public string ToRichTextString()
        {
            var heading = new Color(1f, 0.8f, 0.3f);
            var sb = new StringBuilder(new ColorizedString("ATTRIBUTES", heading).ToColorRichText());
            foreach (var a in m_attributes.Values)
            {
                sb.Append("\n").Append(a.Name).Append(": ").Append(a.Value.ToString());
                foreach (var c in a.Children)
                    sb.Append("\n  ").Append(c.Name).Append(": ").Append(c.Value.ToString());
            }
            sb.Append("\n").Append(new ColorizedString("TRAITS", heading).ToColorRichText());
            foreach (var t in m_traits)
                sb.Append("\n").Append(t.Name);
            sb.Append("\n").Append(new ColorizedString("ABILITIES", heading).ToColorRichText());
            foreach (var ab in m_abilities)
                sb.Append("\n").Append(ab.ShortDesc);
            return sb.ToString();
        }
    }
}
