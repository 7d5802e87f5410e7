/*
 * Asset defining a playable character or enemy, from presentation and prefab to attribute ratings,
 * traits, abilities, audio and loot. Attribute ratings are small integers tagged with an attribute
 * Id and resolved to AttributeData through that type's Loader when read. Resistances are resolved
 * the same way, from an Id built from their damage type. The nested Loader is a lazy singleton
 * that loads templates from both the Data/Characters/ and Data/Enemies/ resource folders into one
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.DataObjects
{
    [CreateAssetMenu(fileName = "newCharacter", menuName = "VelmeLio/CharacterTemplate")]
    public class CharacterTemplate : ClayScriptableObject
    {
        public string CharacterName;
        public string Description;
        public Entity.Gender gender;
        public Sprite portrait;
        public GameObject characterPrefab;
        public CharacterAttributes Attributes;
        public TraitData[] Traits;
        [Tooltip("Note, traits may also add abilities")]
        public AbilityData[] Abilities;
        public ActorAudioProfile audioProfile;
        public VelmeLio.Inventory.RewardData lootDrop;

        protected override void OnEnable()
        {
            base.OnEnable();
        }




        [System.Serializable]
        public class CharacterAttributes
        {
            [System.Serializable]
            public class AttributeValue
            {
                /// <summary>
                /// Private and without SerializeField, so Unity does not save it; only Value is
                /// stored with the asset.
                /// </summary>
                string m_attributeId;
                /// <summary>
                /// Ratings are limited to 0 through 5 in the inspector.
                /// </summary>
                [SerializeField, Range(0, 5)]
                public int Value;

                public AttributeValue(string aId, int v)
                {
                    m_attributeId = aId;
                    Value = v;
                }
                public string AttributeId => m_attributeId;
                /// <summary>
                /// Looked up by Id on every read, so it is null, with an error logged by the
                /// loader, when no attribute asset has that Id.
                /// </summary>
                public AttributeData Attribute => AttributeData.Loader.Instance.GetData(m_attributeId);
            }

            [System.Serializable]
            public class DamageResistanceValue
            {
                /// <summary>
                /// Resistance is limited to -20 through 20 in the inspector.
                /// </summary>
                [Range(-20, 20)]
                public int Value;
                public Combat.DamageType Type;

                public DamageResistanceValue(Combat.DamageType type, int resistance)
                {
                    Type = type;
                    Value = resistance;
                }

                /// <summary>
                /// Built from the lowercased enum name, so each damage type maps to one attribute
                /// Id under attribute/resistance/; renaming an enum member changes the Id it looks
                /// for.
                /// </summary>
                public string Id => $"attribute/resistance/{Type.ToString().ToLower()}";
                /// <summary>
                /// Needs an attribute asset with that Id to be loaded, since the result of GetData
                /// is dereferenced directly.
                /// </summary>
                public string Name => AttributeData.Loader.Instance.GetData(Id).ShortDesc;
            }

            /// <summary>
            /// Each rating starts at 0 and is bound to a fixed attribute Id.
            /// </summary>
            public AttributeValue fighting = new AttributeValue("attribute/fighting", 0);
            public AttributeValue evasion = new AttributeValue("attribute/evasion", 0);
            public AttributeValue accuracy = new AttributeValue("attribute/accuracy", 0);
            public AttributeValue magic = new AttributeValue("attribute/magic", 0);
            public AttributeValue health = new AttributeValue("attribute/health", 0);
            public AttributeValue speed = new AttributeValue("attribute/speed", 0);
            public AttributeValue armor = new AttributeValue("attribute/armor", 0);

            public DamageResistanceValue[] Resistances;
        }

        public class Loader : DataObjectLoader<CharacterTemplate>
        {
            static CharacterTemplate.Loader m_instance;

            public static CharacterTemplate.Loader Instance
            {
                get
                {
                    if (m_instance == null)
                    {
                        m_instance = new Loader();
                    }
                    return m_instance;
                }
            }


            /// <summary>
            /// Characters load before enemies, so if both folders hold a template with the same Id,
            /// GetData returns the character one.
            /// </summary>
            protected override void LoadAll()
            {
                LoadedData = new List<CharacterTemplate>();
                LoadedData.AddRange(Resources.LoadAll<CharacterTemplate>("Data/Characters/"));
                LoadedData.AddRange(Resources.LoadAll<CharacterTemplate>("Data/Enemies/"));

            }
        }
    }


}
