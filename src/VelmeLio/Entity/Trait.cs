using System.Collections.Generic;
using VelmeLio.DataObjects;

namespace VelmeLio.Entity
{
    /// <summary>
    /// A trait an entity holds, with what it changed on that entity so it can be undone.
    /// </summary>
    public class Trait
    {
        private TraitData m_data;

        /// <summary>
        /// The modifiers this trait put on attributes, by attribute id.
        /// </summary>
        internal readonly List<KeyValuePair<string, Attribute.Modifier>> Modifiers = new List<KeyValuePair<string, Attribute.Modifier>>();

        /// <summary>
        /// The abilities this trait granted that the entity did not have before.
        /// </summary>
        internal readonly List<Ability> GrantedAbilities = new List<Ability>();

        public Trait(TraitData data)
        {
            m_data = data;
        }

        public TraitData Data => m_data;
        public string Name => m_data.ShortDesc;
        public string Description => m_data.Description;
    }
}
