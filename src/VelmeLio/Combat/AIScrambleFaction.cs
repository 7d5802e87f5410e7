using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Controller;
using UnityEngine;

namespace VelmeLio.Combat
{
   /// <summary>
   /// Sets the entity's faction to 1 for the duration; the last confusion to end restores the
   /// faction it had before.
   /// </summary>
   public class AIScrambleFaction : Affliction
   {
      private int m_original;

      public AIScrambleFaction(BaseEntity entity, int duration) : base(entity, duration)
      {
         CombatLog.Log(entity.Name,"a","is confused","n");
         CombatFeedback.PrintAffliction(this, entity);
         // Saved before the overwrite, or taken from a confusion still on the entity; Clear
         // restores this value.
         var other = System.Array.Find(entity.GetAfflictions(), a => a is AIScrambleFaction) as AIScrambleFaction;
         m_original = other != null ? other.m_original : entity.Faction;
         entity.Faction = Faction.PLAYER;
         //If AI, Clear targets.
         if(entity.Actor.Controller is MonsterController)
            ((MonsterController)entity.Actor.Controller).ClearTarget();
      }
      public override string Name
      {
         get
         {
            return "Confused";
         }
      }

      public override int Magnitude
      {
         get
         {
            return 0;
         }
      }

      public override string Icon
      {
         get
         {
            return AfflictionIcons.Confused;
         }
      }

      public override bool isNegativeEffect
      {
         get
         {
            return true;
         }
      }

      public override string Description
      {
         get
         {
            return Name+ "\nDuration: "+Duration;
         }
      }

      public override void Clear()
      {
         base.Clear();
         // The faction comes back only when no other confusion on the entity lasts.
         if(!System.Array.Exists(Entity.GetAfflictions(), a => a != this && a is AIScrambleFaction))
            Entity.Faction = m_original;
         if(Entity.Actor.Controller is MonsterController)
            ((MonsterController)Entity.Actor.Controller).ClearTarget();
      }
      protected override void updateEffects(int deltaTU)
      {
      }
   }
}
