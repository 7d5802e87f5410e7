/*
 * Timed affliction that deals damage of one type to its entity as time passes. The constructor
 * raises the damage to at least 1, starts a burn or bleed visual for those two types, and then
 * logs and prints. Each update replays the visual and deals damage in proportion to the elapsed
 * time units, carrying the fractional part over to the next update. Clear removes the visual that
 * was started. Names, adjectives and icons are chosen by damage type, with fallbacks for types
 * that have no entry.
 */
using CalviLix.Util;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Scripts;
using UnityEngine;

namespace VelmeLio.Combat
{
   public class DamageOverTimeAffliction : Affliction
   {
      private int m_damage;
      private DamageType m_type;
      private float m_remainder;
      
      public DamageOverTimeAffliction(VelmeLio.Entity.BaseEntity e, int duration, int damage, DamageType type) : base (e, duration)
      {
         m_damage = damage;
         // Resolve passes level + advantage, which can be zero or negative; this keeps each
         // instance at 1 or more.
         if(m_damage < 1)
         {
            m_damage = 1;
         }
         m_type = type;
         createEffects();
         CombatLog.Log(e.Name,"a","is ","n",Adjective,"v");
         CombatFeedback.PrintAffliction(this, e);
      }

      private void createEffects()
      {
         switch(m_type)
         {
            case DamageType.Burn:
            ULog.Log("Add burn effects", ULog.Verbose.Debug);
               Entity.Actor.AddEffect(ActorEffect.Type.BurnEffect);
            break;

            case DamageType.Physical:
            ULog.Log("Add Bleed effects", ULog.Verbose.Debug);
               Entity.Actor.AddEffect(ActorEffect.Type.BleedEffect);
            break;
         }
      }
      
      private ActorEffect.Type GetActorEffectType()
      {
         switch(m_type)
         {
            case DamageType.Burn:
            return ActorEffect.Type.BurnEffect;

            case DamageType.Physical:
            return ActorEffect.Type.BleedEffect;
         }
         
         // Types without a visual give None, which updateEffects still passes to PlayEffect on
         // every tick.
         return ActorEffect.Type.None;
      }
      
      public override string Name
      {
         get
         {
            // Example: "Burning 3".
            return Adjective+" "+m_damage;
         }
      }
      public string Adjective
      {
         get
         {
            switch(m_type)
            {
               case DamageType.Burn:
               return "Burning";

               case DamageType.Electricity:
               return "Shocked";

               case DamageType.Freeze:
               return "Frozen";

               case DamageType.Physical:
               return "Bleeding";

               case DamageType.Poison:
               return "Poisoned";

               case DamageType.Virus:
               return "Infected";
            }
            
            // Types without a listed adjective show their enum name followed by " DoT".
            return m_type+" DoT";
         }
      }
      public override int Magnitude{ get{ return m_damage; } }
      public override string Icon{ 
         get
         {
            switch(m_type)
            {
               case DamageType.Burn:
               return AfflictionIcons.Burning;

               case DamageType.Physical:
               return AfflictionIcons.Bleeding;

               case DamageType.Poison:
               return AfflictionIcons.Poisoned;
            }
            return AfflictionIcons.GetDefaultIcon(m_type);
         }
      }
      public override bool isNegativeEffect
      { 
         get
         {
            // m_damage is at least 1 after the constructor and is not changed afterwards, so this
            // is true for every instance.
            return m_damage > 0;
         }
      }
      public override string Description
      {
         get
         {
            return Adjective+"\nDuration:"+Duration+"\nDamage: "+m_damage;
         }
      }
      public override void Clear()
      {
         base.Clear();
         switch(m_type)
         {
            case DamageType.Burn:
               Entity.Actor.RemoveEffect(ActorEffect.Type.BurnEffect);
            break;

            case DamageType.Physical:
               Entity.Actor.RemoveEffect(ActorEffect.Type.BleedEffect);
            break;
         }
      }

      protected override void updateEffects(int deltaTU)
      {
         Entity.Actor.PlayEffect(GetActorEffectType());
         // The rate is m_damage per 10 time units. With damage 3 and a 4-unit tick, 1.2 deals 1
         // and keeps 0.2; the next identical tick gives 1.4, dealing 1 and keeping 0.4.
         float damage = (m_damage*deltaTU/10f) + m_remainder;
         int dmg = (int)damage;
         m_remainder = damage - dmg;

         if(dmg > 0){
            // Shows the value that AddDamage returns rather than dmg, so the floating number
            // matches what the entity actually took.
            int value = Entity.AddDamage(dmg, m_type, false);

            CombatFeedback.PrintDamage(value, m_type, Entity);
         }
      }
   }
}
