/*
 * Holds the game state of one character built from a CharacterTemplate: its attributes, faction,
 * grid position, damage per DamageType, status bit flags, afflictions and the Unity Actor that
 * shows it in the scene. CreateEntity builds the entity and fills its attributes from the
 * template, and CreateActor then gives it a scene object, which Move, Relocate and corpse creation
 * use. AddDamage records damage after resistance and compares the rounded-up TotalDamage with
 * health to set the Dead status. Setting Dead raises OnEntityDeath with a cleanup callback that
 * frees the cell, turns the Actor into a corpse and clears afflictions.
 */
using CalviLix.Util;
using System;
using System.Collections.Generic;
using VelmeLio.Combat;
using VelmeLio.DataObjects;
using VelmeLio.ExplorationGame;
using UnityEngine;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.Inventory;

namespace VelmeLio.Entity
{

    public class BaseEntity
    {
        /// <summary>
        /// Shared by all instances; the constructor pre-increments it, so the first entity gets id
        /// 1 and each later one the next integer.
        /// </summary>
        private static int m_nextId = 0;

        private CharacterTemplate m_template;

        public ExplorationGame.Cell PositionCell
        {
            // Looked up from the map on every read, so it follows Position even when Position is
            // assigned directly without updating cell occupancy.
            get => Level.Instance.Map.GetCell(Position);
            // Moves the occupancy link: the old cell at Position drops its Entity reference, then
            // Position takes the new cell's coordinates and the new cell points back at this
            // entity. The value must not be null, since its Position is read unconditionally.
            private set
            {
                var cell = Level.Instance.Map.GetCell(Position);
                if (cell != null)
                {
                    cell.Entity = null;
                }
                Position = value.Position; value.Entity = this;

            }
        }

        /// <summary>
        /// Cached sum that TotalDamage returns while m_damageChanged is false.
        /// </summary>
        private int m_damage = 0; // Total Damage

        /// <summary>
        /// Damage per DamageType, kept as floats so RemoveDamage can heal fractions; healed entries
        /// stay in the table, possibly at zero.
        /// </summary>
        private  Dictionary<DamageType, float> m_damageTable = new Dictionary<DamageType, float>();

        private string m_name;
        private int m_id;
        private Characteristics m_characteristics;
        public GameObject CharacterPrefab;
        private GameObject m_prefab;
        private Actor m_actor;
        private Vector2Int m_pos;
        private int m_faction;

        /// <summary>
        /// Starts true so the first TotalDamage read computes the sum; AddDamage and RemoveDamage
        /// set it again after changing m_damageTable.
        /// </summary>
        private bool m_damageChanged = true;
        /// <summary>
        /// One modifier that AddArmorDamage keeps lowering and reapplies to the armor attribute, so
        /// armor damage builds up across calls.
        /// </summary>
        private Attribute.Modifier m_armorDamageModifier = new Attribute.Modifier(1, 0);

        #region Events
        //Delegate
        public event Action<BaseEntity, Action> OnEntityDeath;
        /// <summary>
        /// Receives the damage type and the damage after resistance, truncated to int.
        /// </summary>
        public event Action<DamageType, int> OnEntityTakeDamage;
        public event Action<BaseEntity> OnStatusChange;

        #endregion
        /// <summary>
        /// Status bit set in which each EntityStatus value maps to bit 1 &lt;&lt; value, so values
        /// must stay below 32, because an int shift count wraps at 32.
        /// </summary>
        private Flags m_status = new Flags();
        private ActorAudioProfile m_audioProfile;
        private RewardData m_loot;

        /// <summary>
        /// Attributes are randomized here first; CreateEntity then overwrites the ones the template
        /// defines through SetAttributes.
        /// </summary>
        public BaseEntity(CharacterTemplate template)
        {
            m_template = template;
            m_name = template.CharacterName;
            m_characteristics = new Characteristics();
            m_characteristics.RandomizeAttributes();

            m_id = ++m_nextId;
        }
        public Vector2Int Position
        {
            get
            {
                return m_pos;
            }
            set
            {
                m_pos = value;
            }
        }


        /// <summary>
        /// Each type's float total is rounded up before summing, e.g. Physical 2.3 and Fire 1.1
        /// give 3 + 2 = 5, so the result can exceed the plain float sum.
        /// </summary>
        public int TotalDamage
        {
            get
            {
                if (!m_damageChanged)
                    return m_damage;

                int damage = 0;
                foreach (var dmg in m_damageTable.Values)
                {
                    damage += Mathf.CeilToInt(dmg);
                }
                m_damage = damage;
                m_damageChanged = false;
                return m_damage;
            }
        }


        public float Condition
        {
            get
            {
                float total = Characteristics.GetAttribute("attribute/health").Value.Value;

                // Fraction of health left, e.g. health 20 with 5 damage gives 0.75; nothing clamps
                // it, so it goes negative once damage passes health.
                return (total - TotalDamage) / total;
            }
        }


        public Sprite Portrait => m_template.portrait;

        /// <summary>
        /// Augment this entities learned abilities with an AbilityAugment provided by the Augmentation in the Magic category
        /// </summary>
        public void AddAbilityAugment(CombatAbilityAugment augment)
        {
            // Augment the abilities
            foreach (var ability in m_characteristics.GetFullAbilityList())
            {
                // Only abilities whose Augment call returns true get a combat log line.
                if (ability.Augment(augment))
                    CombatLog.Log(Name, "a", "augmented", "n", ability.ShortDesc, "v");
            }
        }
        /// <summary>
        /// Remove an AbilityAugment that was en-croned. This should be the same augment done by the other method.
        /// </summary>
        public void RemoveAbilityAugment(CombatAbilityAugment augment)
        {
            // Remove Augments from the Abilities
            foreach (var ability in m_characteristics.GetFullAbilityList())
            {
                // Called on every ability, whether or not that ability accepted the augment.
                ability.RemoveAugment(augment);
            }
        }

        public Characteristics Characteristics => m_characteristics;

        internal bool IsEnemy(BaseEntity entity)
        {
            // Hostility depends only on the two faction numbers, passed to the Faction helper.
            return ExplorationGame.Faction.IsEnemy(Faction, entity.Faction);
        }

        /// <summary>
        /// Name plus the per-instance id, used as the log tag and as the Actor's GameObject name.
        /// </summary>
        public string NameId => m_name + ":" + m_id;

        public int Faction { get => m_faction; set => m_faction = value; }

        public string Name => m_name;

        public Actor Actor => m_actor;

        /// <summary>
        /// The action cost of moving 10 foot squares at the normal run speed value of 10
        /// </summary>
        public int MoveTU
        {
            get
            {
                float speed = m_characteristics.GetAttribute("attribute/speed").Value.Value;
                // Cost scales inversely with speed: speed 10 costs 10, speed 5 costs 20 and speed
                // 20 costs 5; Mathf.RoundToInt rounds halves to even, so speed 8 (12.5) costs 12.
                return Mathf.RoundToInt((10f / speed) * 10);
            }
        }


        /// <summary>
        /// Stunned entities still count as active; only Dead or Unconscious makes this false.
        /// </summary>
        public bool IsActive => !HasStatus(EntityStatus.Dead) && !HasStatus(EntityStatus.Unconscious);
        public bool Stunned
        {
            get => HasStatus(EntityStatus.Stunned);
            set
            {
                if (value)
                    SetStatus(EntityStatus.Stunned);
                else
                    RemoveStatus(EntityStatus.Stunned);
            }
        }
        public int StunTime => 10;

        private Pronoun m_pronoun;
        public Pronoun Pronoun
        {
            get
            {
                // Built from the template's gender on first access and reused afterwards.
                if (m_pronoun == null)
                {
                    m_pronoun = new Pronoun(m_template.gender);
                }
                return m_pronoun;
            }
        }

        private void invokeStatusChanged()
        {
            OnStatusChange?.Invoke(this);
        }

        public RewardData LootDrop { get => m_loot; private set => m_loot = value; }

        public ActorAudioProfile AudioProfile
        {
            get => m_audioProfile;
            private set
            {
                m_audioProfile = value;
                // Passes the profile on to an Actor that already exists; CreateActor copies it to
                // actors made later.
                if (m_actor != null) m_actor.AudioProfile = value;
            }
        }



        public Actor CreateActor(GameObject prefab)
        {
            // A null prefab is only logged, and execution goes on to Instantiate.
            if (prefab == null)
                ULog.Log("Null Entity Prefab!", ULog.Verbose.Error, NameId);

            m_prefab = prefab;
            // Instantiates a new copy and adds the Actor component to it, so the prefab itself
            // needs no Actor.
            m_actor = GameObject.Instantiate(prefab).AddComponent<Actor>();
            m_actor.transform.SetParent(Level.Instance.ActorContainer);
            m_actor.Entity = this;
            // Grid x maps to world x and grid y to world z, on the ground plane.
            m_actor.transform.position = new Vector3(Position.x,0, Position.y);
            m_actor.name = NameId;
            m_actor.AudioProfile = AudioProfile;
            return m_actor;
        }

        /// <summary>
        /// Teleports without checking occupancy or blocking, unlike Move; facing is only logged,
        /// and the result is always true.
        /// </summary>
        public bool Relocate(Vector2Int position, Vector2 facing, bool moveActor = true)
        {
            ULog.Log(" > Relocate to " + position + " facing " + facing, ULog.Verbose.Debug, NameId);

            Cell cell = Level.Instance.Map.GetCell(position);

            // Updates cell occupancy; the map must return a cell for position, because the setter
            // reads the cell's Position.
            PositionCell = cell;

            if(moveActor)
            {
                // MoveAnimated is switched off only for this call and then restored, so the Actor
                // snaps to the cell instead of animating; Actor must exist when moveActor is true.
                var animated = Actor.MoveAnimated;
                Actor.MoveAnimated = false;
                Actor.SetMoveTarget(Level.Instance.Map.GetCell(position));
                Actor.MoveAnimated = animated;
            }
            return true;
        }

        public bool Move(Cell cell)
        {
            // Refuses occupied or blocked cells and changes nothing in that case.
            if (cell.IsOccupied || cell.IsBlocked)
                return false;
            // Set old cell not occupied
            PositionCell = cell;

            // Without an Actor the grid move still happens and true is returned; only the visual
            // move is skipped.
            if (m_actor != null)
                m_actor.MoveQueued(cell);
            else
                ULog.Log("No Actor for entity: ", ULog.Verbose.Error, NameId);

            return true;
        }
        
        /// <summary>
        /// Overwrites the seven core attributes with template values, sets the melee, ranged and
        /// spell damage multipliers to 1 shown as percentages, and rebuilds resistances as children
        /// of one parent attribute.
        /// </summary>
        internal void SetAttributes(CharacterTemplate.CharacterAttributes attributes)
        {
            Characteristics.SetAttribute(attributes.fighting.Attribute.Id, parseAttributeValue(attributes.fighting));
            Characteristics.SetAttribute(attributes.evasion.Attribute.Id, parseAttributeValue(attributes.evasion));
            Characteristics.SetAttribute(attributes.accuracy.Attribute.Id, parseAttributeValue(attributes.accuracy));
            Characteristics.SetAttribute(attributes.magic.Attribute.Id, parseAttributeValue(attributes.magic));
            Characteristics.SetAttribute(attributes.health.Attribute.Id, parseAttributeValue(attributes.health));
            Characteristics.SetAttribute(attributes.speed.Attribute.Id, parseAttributeValue(attributes.speed));
            Characteristics.SetAttribute(attributes.armor.Attribute.Id, parseAttributeValue(attributes.armor));
            //Damage type data
            Characteristics.SetAttribute("attribute/damage/melee", new Attribute(AttributeData.Loader.Instance.GetData("attribute/damage/melee"), 1, RoundableFloat.RoundingMode.Normal, 0, RoundableFloat.DefaultFormat.Percentage));
            Characteristics.SetAttribute("attribute/damage/ranged", new Attribute(AttributeData.Loader.Instance.GetData("attribute/damage/ranged"), 1, RoundableFloat.RoundingMode.Normal, 0, RoundableFloat.DefaultFormat.Percentage));
            Characteristics.SetAttribute("attribute/damage/spell", new Attribute(AttributeData.Loader.Instance.GetData("attribute/damage/spell"), 1, RoundableFloat.RoundingMode.Normal, 0, RoundableFloat.DefaultFormat.Percentage));
            // SetAttribute returns the stored attribute, which then receives one child per
            // template resistance.
            var resistance = Characteristics.SetAttribute("attribute/resistance", new Attribute(AttributeData.Loader.Instance.GetData("attribute/resistance")));
            var resistanceData = AttributeData.Loader.Instance.GetData("attribute/resistance");
            foreach(var res in attributes.Resistances)
            {
                // The child key is the DamageType's int value, the same key GetDamageResistance
                // looks up; the value uses the parent resistance data's progression rate and base,
                // e.g. value 2, rate 0.1, base 0 gives 0.2.
                resistance.AddChild((int)res.Type, new Attribute(AttributeData.Loader.Instance.GetData(res.Id), res.Value * resistanceData.progressionRate + resistanceData.baseValue, RoundableFloat.RoundingMode.Normal, 0, RoundableFloat.DefaultFormat.Percentage));
            }
        }

        private Attribute parseAttributeValue(CharacterTemplate.CharacterAttributes.AttributeValue v)
        {
            // The data comes from AttributeId, while the rate and offset come from the template's
            // attribute; the result is truncated, e.g. value 3, rate 2, base 5 gives 11.
            return new Attribute(AttributeData.Loader.Instance.GetData(v.AttributeId), v.Value * v.Attribute.progressionRate + v.Attribute.baseValue, RoundableFloat.RoundingMode.Trunc, 0, RoundableFloat.DefaultFormat.Number);
        }

        private float GetDamageResistance(DamageType type)
        {
            var resistances = m_characteristics.GetAttribute("attribute/resistance");

            // Returns 0 when there is no resistance attribute or no child for this type, so
            // unlisted types take full damage.
            if(resistances != null)
            {
                var typeResistance = resistances.GetChild((int)type);
                if(typeResistance != null)
                    return typeResistance.Value.Value;
            }

            return 0;
        }

        /// <summary>
        /// Add damage to the character based on their type
        /// </summary>
        /// <param name="damage"></param>
        /// <param name="type"></param>
        /// <returns> The total damage the character has taken from this incoming damage </returns>
        public int AddDamage(int damage, DamageType type = DamageType.Physical, bool headsUp = false)
        {
            // Kept so that the return value is the rise in TotalDamage caused by this call.
            var originalDamage = TotalDamage;

            
            float resistance = GetDamageResistance(type);
            // Resistance removes a fraction of incoming damage, with the removed part truncated:
            // 10 damage at 0.25 removes (int)2.5 = 2, leaving 8, while a negative resistance of
            // -0.5 adds 5, giving 15.
            float totalDamageTaken = damage - (int)(resistance * damage);

            // A lower result logs a resist line, a higher one logs an extra damage line, and an
            // equal one logs neither.
            if (totalDamageTaken < damage)
                CombatLog.Log(Name, "a", "resists", "n", (damage - totalDamageTaken).ToString(), "v", "damage", "n");
            else if (totalDamageTaken > damage)
                CombatLog.Log(Name, "a", "suffers", "n", (totalDamageTaken - damage).ToString(), "v", "extra damage", "n");

            ULog.Log("Take Damage: " + damage + " -> " + totalDamageTaken, ULog.Verbose.Debug, NameId);
            // The heads-up line reports the damage before resistance.
            if (headsUp)
                CombatLog.Log(Name, "a", "takes", "n", damage.ToString(), "v", type + " damage", "n");

            // A type's first hit creates its entry; later hits add to it.
            if(!m_damageTable.ContainsKey(type))
            {
                m_damageTable.Add(type, totalDamageTaken);
            }else
            {
                m_damageTable[type] += totalDamageTaken;
            }

            //PLAY BLOODFX
            if (Actor != null)
                Actor.PlayEffect(ActorEffect.Type.BloodHitEffect);

            // Tick our damage odometer
            m_damageChanged = true;

            // Let observers know this entity took damage (maybe they care)
            OnEntityTakeDamage?.Invoke(type, (int)totalDamageTaken);

            //print our status (maybe)
            ULog.Log(printStatus(), ULog.Verbose.Debug);

            // Have we died?  #StayAlive
            if (!HasStatus(EntityStatus.Dead) && TotalDamage >= m_characteristics.GetAttribute("attribute/health").Value.Integer)
                SetStatus(EntityStatus.Dead);
            else
                invokeStatusChanged();

            // Death was checked just above: when TotalDamage reaches the integer health value
            // (e.g. 20 damage at health 20), Dead is set and OnEntityDeath is raised, but only if
            // the entity was not already Dead.
            return TotalDamage - originalDamage;

        }

        public void LogDamageTable()
        {
            string s = " ## Damage Log: ";
            foreach(var d in m_damageTable)
            {
                s += d.Key.ToString() + " (" + d.Value + "), ";
            }
            // Drops the trailing comma and space; with an empty table it trims the header's final
            // colon and space instead.
            s = s.Remove(s.Length - 2, 2);

            ULog.Log(s, ULog.Verbose.Quiet, NameId);
        }

        /// <summary>
        /// Remove the damage already present for the provided damage types.
        /// </summary>
        /// <param name="types"> Damage types to heal </param>
        /// <param name="maxheal"> Amount of healing maximum, healing is diverted between all damage types provided </param>
        public float RemoveDamage(float maxheal, params DamageType[] types)
        {
           
            LogDamageTable();

            var removeTypes = new List<DamageType>();
            float dmgAllType = 0;
            string healText = "Healable damage: ";
            //Tally damage, residual healing counts as damage
            foreach (var type in types)
            {
                // Types with no entry are skipped and not healed.
                if (m_damageTable.ContainsKey(type))
                {
                    dmgAllType += m_damageTable[type];
                    removeTypes.Add(type);
                    healText += type + ": " + m_damageTable[type] + ", ";
                }
            }
            ULog.Log(healText, ULog.Verbose.Debug, NameId);
            // With nothing to heal, returns 0 and raises no event.
            if (dmgAllType > 0)
            {
                float totalHealed = 0;
                foreach (var dt in removeTypes)
                {
                    // Reduces to each type's damage times min(1, maxheal / total): Physical 6 and
                    // Fire 2 with maxheal 4 scale by 0.5, healing 3 and 1; with maxheal 10 both
                    // are healed down to 0.
                    var healed = dmgAllType * ((m_damageTable[dt] / dmgAllType) * (dmgAllType > maxheal ? (maxheal / dmgAllType) : 1));
                    m_damageTable[dt] -= healed;
                    totalHealed += healed;
                    ULog.Log("Heal " + healed + " " + dt + " damage", ULog.Verbose.Debug, NameId);
                }

                
                // Healing does not remove Dead or any other status; it only lowers the damage
                // totals.
                m_damageChanged = true;
                if (totalHealed > 0)
                    invokeStatusChanged();

                return totalHealed;
            }
            else return 0;
        }


        /// <summary>
        /// Returns the armor damage actually applied, capped at the current integer armor value,
        /// e.g. armor 5 hit for 8 applies 5.
        /// </summary>
        internal int AddArmorDamage(int armorDamage, DamageType damageType)
        {
            // Apply damage by shifting modifier
            var armor = Characteristics.GetAttribute("attribute/armor"); 

            // We don't want to go negative or loop when damage is too high
            var amount = Mathf.Min(armorDamage, armor.Value.Integer);
            // When the capped amount is zero or negative, the modifier is left untouched and that
            // amount is returned.
            if (amount > 0)
            {

                // The shared modifier's addition accumulates, so each call lowers armor further.
                m_armorDamageModifier.addition -= amount;
                armor.UpdateModifier(m_armorDamageModifier);
                CombatLog.Log(Name, "a", "takes", "n", amount.ToString(), "v", "armor damage", "n");
            }
            return amount;
        }

        private string printStatus()
        {
            string s = NameId + " Status: ";
            foreach (EntityStatus val in Enum.GetValues(typeof(EntityStatus)))
                if (HasStatus(val))
                    s += val.ToString() + ", ";
                
            return s;
        }

        private void SetStatus(EntityStatus status)
        {
            
            ULog.Log(" Set Status: " + status.ToString(), ULog.Verbose.Normal, NameId);
            int val = (int)status;
            int bitMask = 1 << val;
            // If the bit is already set, adding it is skipped, but HandleStatusChange still runs,
            // so the events fire again.
            if (!m_status.Has(bitMask))
                m_status.Add(bitMask);

            HandleStatusChange(status);
        }

        private void HandleStatusChange(EntityStatus status)
        {
            if (status == EntityStatus.Dead)
            {
                // OnEntityDeath is raised only while the Dead bit is set, so RemoveStatus(Dead)
                // raises nothing. The callback passed along does the cleanup, so without a
                // subscriber that invokes it, no corpse is made and the cell keeps its reference.
                if (HasStatus(status))
                    OnEntityDeath?.Invoke(this, () =>
                    {
                        // PositionCell is read from the map by Position, so the same cell is first
                        // cleared and then receives the corpse.
                        PositionCell.Entity = null; //Remove reference
                        CreateCorpse(PositionCell);
                        ClearAfflictions();
                        CombatLog.Log(Name + " is dead", "w");
                    }
                );
            }

            // Every status set or removal ends with a status change notification.
            invokeStatusChanged();
        }

        private List<Affliction> m_afflictions = new List<Affliction>();

        private void ClearAfflictions()
        {
            // Each affliction is cleared before the list is emptied.
            foreach (var affliction in m_afflictions)
                affliction.Clear();
            m_afflictions.Clear();    
        }

        public string[] GetAfflictionStringList()
        {
            string[] text = new string[m_afflictions.Count];
            for(int i = 0; i < m_afflictions.Count; i++)
            {
                text[i] = m_afflictions[i].Name;
            }
            return text;
        }

        public IAffliction[] GetAfflictions()
        {
            // Returns a new array, so changes to it do not affect the internal list.
            return m_afflictions.ToArray();
        }

        /// <summary>
        /// Create a Corpse out of this character in the given cell
        /// </summary>
        /// <param name="cell"></param>
        public CellObject CreateCorpse(Cell cell)
        {
            // Any exception while building the corpse is logged, and null is returned instead of
            // the exception propagating.
            try
            {
                // Disable Actor
                ULog.Log("Create corpse", ULog.Verbose.Debug, NameId);
                // The Actor's GameObject is reused as the corpse; its Actor component, outline and
                // animator are switched off so it stays still.
                Actor.gameObject.name += "--CORPSE";
                Actor.SetOutline(false);
                Actor.enabled = false;
                var animator = Actor.GetComponent<Animator>();
                if (animator != null) animator.enabled = false;

                CellObject corpse = new CellObject("Corpse of " + Name, Actor.gameObject);
                corpse.SetProperty(CellObject.Property.Edible);
                corpse.SetProperty(CellObject.Property.Heavy);
                // Loot setup happens only when LootDrop evaluates true; otherwise the corpse gets
                // no interaction.
                if (LootDrop)
                {
                    var fx = PrefabLoader.LoadEffect("LootParticles");
                    fx.transform.position = cell.WorldPosition + Vector3.up * 0.015f;
                    // The particle effect is destroyed along with the corpse.
                    corpse.OnDestroy += () => GameObject.Destroy(fx);
                    // Looting parses the reward, stops the particles from looping and destroys
                    // them after three seconds, clears the interaction so the reward is given
                    // once, and updates the loot achievement.
                    Action lootAction = () => {

                        LootDrop.ParseReward();

                        // Deconstruct the FX gracefully
                        var fxMain = fx.GetComponent<ParticleSystem>().main;
                        fxMain.loop = false;
                        GameObject.Destroy(fx, 3);

                        // Clear the Corpse interaction
                        corpse.ClearInteraction();

                        // Achievements
                        AchievementManager.Instance.Update(Achievement.Type.LOOT);
                    };
                    corpse.SetInteraction(lootAction);
                }
                else
                    ULog.Log("No Loot Drop", ULog.Verbose.Normal, NameId);
                // Registers the corpse on the given cell.
                cell.AddObject(corpse);

                return corpse;
            }
            catch (Exception e)
            {

                Debug.LogException(e);
                return null;
            }
            
        }

        private void RemoveStatus(EntityStatus status)
        {
            int val = (int)status;
            int bitMask = 1 << val;
            // Removing a bit that is not set still runs HandleStatusChange.
            m_status.Remove(bitMask);

            HandleStatusChange(status);
        }

        internal void UpdatePassiveAbilities(int deltaTu)
        {
            foreach (var ability in m_characteristics.GetPassiveAbilityList())
            {
                // Each passive ability builds an action for the Actor and the current cell, which
                // runs at once.
                ability.GetAction(Actor,PositionCell).Execute();
            }
        }

        public bool HasStatus(EntityStatus status)
        {
            int val = (int)status;
            int bitMask = 1 << val;
            return m_status.Has(bitMask);
        }

        /// <summary>
        /// Order matters here: the constructor randomizes attributes, then the template values
        /// overwrite the core ones; a missing prefab is only logged.
        /// </summary>
        public static BaseEntity CreateEntity(CharacterTemplate template, int faction)
        {
            var e = new BaseEntity(template);
           
            e.CharacterPrefab = template.characterPrefab;
            // Set through the property, which would also update an Actor, but none exists yet at
            // this point.
            e.AudioProfile = template.audioProfile;

            if (e.CharacterPrefab == null)
                ULog.Log("Null Player Character Prefab for template: " + template.Id, ULog.Verbose.Error);
            e.Faction = faction;

            e.SetAttributes(template.Attributes);

            e.LootDrop = template.lootDrop;

            //Add Traits From Template
            foreach (var t in template.Traits)
            {
                // Each template trait is switched on by its id.
                e.Characteristics.SetTrait(t.Id, true);
            }
            //Add Abilities From Template
            foreach(var a in template.Abilities)
            {
                e.Characteristics.AddAbility(a);
            }
            

            return e;
        }

        public void UpdateAfflictions(int deltaTU)
        {
            for(int i = 0; i < m_afflictions.Count; i++)
            {
                var a = m_afflictions[i];
                a.Update(deltaTU);
                // Expired afflictions are cleared and removed, and i steps back so the element
                // shifted into this slot is not skipped; each removal raises its own status
                // change.
                if(a.Duration <= 0)
                {
                    a.Clear();
                    m_afflictions.RemoveAt(i);
                    i--;
                    invokeStatusChanged(); // Fire off the event for stat changes
                }
                
            }
        }

        public void AddAffliction(Affliction affliction)
        {
            // The list is not checked for duplicates.
            m_afflictions.Add(affliction);
            invokeStatusChanged(); // Fire off the event for stat changes
        }
    }
}
