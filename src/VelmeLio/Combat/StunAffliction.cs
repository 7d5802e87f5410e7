using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using UnityEngine;

namespace VelmeLio.Combat
{
   /// <summary>
   /// Sets the entity's Stunned flag for the whole duration and resets it in Clear.
   /// </summary>
   public class StunAffliction : Affliction
   {
      public StunAffliction(BaseEntity entity, int duration) : base(entity, duration)
      {
         entity.Stunned = true;
         CombatFeedback.PrintAffliction(this, entity);
      }
      public override string Name
      {
         get
         {
            return "Stun";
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
            return AfflictionIcons.Stunned;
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
            return Name;
         }
      }

      public override void Clear()
      {
         base.Clear();
         // Sets the flag to false unconditionally, so an overlapping stun ending first also
         // unstuns the entity.
         Entity.Stunned = false;
      }
      protected override void updateEffects(int deltaTU)
      {
      }
   }
}
