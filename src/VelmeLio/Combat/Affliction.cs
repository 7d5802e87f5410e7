/*
 * Base for timed effects on an entity, plus the roll that decides whether an attack's affliction
 * lands. Subclasses get the entity and a starting duration. Update adds the elapsed time units and
 * then calls the subclass's updateEffects, Duration reports what is left, and Clear shows the
 * floating clear text. Resolve turns the data's chance and the trait advantage into a single roll,
 * builds the matching subclass, adds it to the target, and may then add a separate BuffAffliction
 * that carries the data's traits for the same duration.
 */
using CalviLix.Util;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Controller;
using UnityEngine;

namespace VelmeLio.Combat
{
   public abstract class Affliction : IAffliction
   {
      [System.Serializable]
      public class Data
      {
         [SerializeField]
         private string m_name;
         [SerializeField]
         private AfflictionType m_type;
         /// <summary>
         /// Base probability before advantage; CombatSolver adds 0.1 per advantage point without
         /// clamping the result.
         /// </summary>
         [SerializeField,Range(0,1)]
         private float m_chance;
         [SerializeField]
         private int m_baseDuration;
         /// <summary>
         /// Each point of hit damage adds this many time units to the duration.
         /// </summary>
         [SerializeField]
         private int m_durationDamageMultiplier;

         [Tooltip("Traits for attacker that give an advantage in Affliction")]
         [SerializeField]
         private string[] m_afflictionAdvantage;
         [Tooltip("Traits for defender that give a disadvantage in Affliction")]
         [SerializeField]
         private string[] m_afflictionDisadvantage;
         /// <summary>
         /// With Random.Range on ints the max is exclusive, so the defaults of 1 and 2 always give
         /// level 1.
         /// </summary>
         [SerializeField]
         private int m_minLevel = 1;
         [SerializeField]
         private int m_maxLevel = 2;
         [Tooltip("List of traits applied to the entity when affliction is inflicted")]
         [SerializeField]
         private TraitData[] m_afflictionTraits;

         public string Name { get{ return m_name; }}
         public AfflictionType AfflictionType{ get{ return m_type; } }
         public float AfflictionChance{ get{ return m_chance; }}
         public int AfflictionMinLevel { get{ return m_minLevel; } }
         public int AfflictionMaxLevel { get{ return m_maxLevel; } }
         public int BaseDuration { get{ return m_baseDuration; } }
         public int DurationDamageMultiplier { get{ return m_durationDamageMultiplier; } }
         public string[] AfflictionAdvantage { get{ return m_afflictionAdvantage; } }
         public string[] AfflictionDisadvantage { get{ return m_afflictionDisadvantage; } }
         public TraitData[] AfflictionTraits { get{ return m_afflictionTraits; } }
      }

      private int m_duration;
      private BaseEntity m_entity;
      private int m_elapsedDuration;
      
      public Affliction(BaseEntity entity, int duration)
      {
         m_duration = duration;
         m_entity = entity;
      }

      public BaseEntity Entity { get{ return m_entity; } }
      public int InitialDuration { get { return m_duration; } }
      /// <summary>
      /// Update does not clamp this, so it can go below zero: with a starting duration of 30 and
      /// ticks of 20 it reads 10 and then -10.
      /// </summary>
      public int Duration { get{ return m_duration - m_elapsedDuration; } }

      public void Update(int deltaTU)
      {
         // Elapsed time is counted before the subclass acts, so Duration read inside updateEffects
         // already includes this tick.
         m_elapsedDuration += deltaTU;
         updateEffects(deltaTU);
      }

      public virtual void Clear()
      {
         CombatFeedback.PrintAfflictionClear(this, this.Entity);
      }

      protected abstract void updateEffects(int deltaTU);
      public abstract string Name { get; }
      public abstract int Magnitude { get; }
      public abstract string Icon { get; }
      public abstract bool isNegativeEffect { get; }
      public abstract string Description { get; }

      public override string ToString()
      {
         return Name+" (" + Duration + ")";
      }

      /// <summary>
      /// The entity argument is the attacker and may be null; CalculateAdvantage counts it as zero
      /// traits, and the knockback branch checks it before use.
      /// </summary>
      public static void Resolve(Affliction.Data data, BaseEntity entity, BaseEntity target, int damage, DamageType dt, Vector2Int damageOrigin)
      {
         int advantage = CombatSolver.CalculateAdvantage(entity, target, data.AfflictionAdvantage, data.AfflictionDisadvantage);
         float aChance = CombatSolver.GetAfflictionChance(data, advantage);

         ULog.Log(data.AfflictionType + " Advantage Level: " + advantage, ULog.Verbose.Quiet, "COMBAT");
         float rng = UnityEngine.Random.value;
         // aChance can fall outside 0 to 1: 0.3 with advantage 8 gives 1.1 and lands on any roll,
         // while advantage -4 gives -0.1 and never lands.
         if(rng <= aChance)
         {
            CombatLog.Log(data.Name+" inflicted ("+(aChance.ToString("P0"))+")","n");
            Affliction affliction = null;
            // Example: base 20, damage 5, multiplier 4 and advantage 1 give 20 + 20 + 10 = 50 time
            // units; a negative advantage shortens it.
            int duration = data.BaseDuration + damage * data.DurationDamageMultiplier + advantage*10;
            // The level falls in min to max - 1; if min equals max, the result is min.
            int level = UnityEngine.Random.Range(data.AfflictionMinLevel, data.AfflictionMaxLevel);
            switch(data.AfflictionType)
            {
               case AfflictionType.DamageOverTime:
                  // level + advantage can be zero or negative here; the DoT constructor raises
                  // anything below 1 to 1.
                  affliction = new DamageOverTimeAffliction(target, duration, level + advantage, dt);
                  break;
               
               case AfflictionType.Knockback:
                  Vector2 knockbackDirection;
                  // When the target stands on the damage origin, the shove points away from the
                  // attacker. With no attacker it stays the zero vector, which normalizes to no
                  // movement.
                  if(target.Position == damageOrigin && entity != null)
                  {
                     knockbackDirection = target.Position - entity.Position;
                  }else{
                     knockbackDirection = target.Position - damageOrigin;
                  }
                  // Negative strength is clamped to 0, which shoves zero cells but still stuns.
                  affliction = new KnockbackAffliction(target, duration, Mathf.Max(0, level+advantage), knockbackDirection);
                  break;

               case AfflictionType.Stun:
                  affliction = new StunAffliction(target, duration);
                  break;

               case AfflictionType.AIScrambleFaction:
                  affliction = new AIScrambleFaction(target, duration);
                  break;

               // Buff creates no affliction of its own; its traits are applied by the block below.
               case AfflictionType.Buff:
               break;                 

               default:
                  ULog.Log("Unhandled affliction type: "+data.AfflictionType, ULog.Verbose.Warning);
               break;
            }
            if(affliction != null) target.AddAffliction(affliction);

            // Traits are added for any type that lands, as a separate affliction that uses the
            // data's name and the same duration.
            if(data.AfflictionTraits.Length > 0)
            {
               target.AddAffliction(new BuffAffliction(target, new BuffAffliction.Params(data.Name, duration, data.AfflictionTraits)));
            }

         }else{
            CombatLog.Log(data.Name+" not inflicted. (P="+(aChance.ToString("P0"))+")","n");
         }
      }
   }
}
