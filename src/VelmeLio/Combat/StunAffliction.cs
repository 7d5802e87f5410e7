/*
 * Timed affliction that sets the entity's Stunned flag when it is built. Clear sets the flag off
 * unless another stun affliction is still on the entity. It has no per-tick effect and no
 * magnitude. KnockbackAffliction derives from it, so an active knockback also keeps the flag on
 * through that check.
 */
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using UnityEngine;

namespace VelmeLio.Combat
{
   public class StunAffliction : Affliction
   {
      /// <summary>
      /// Sets the flag without checking for other stuns; keeping overlapping stuns correct rests on
      /// the check in Clear.
      /// </summary>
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
         // The entity stays stunned while another stun on it has not ended.
         Entity.Stunned = System.Array.Exists(Entity.GetAfflictions(), a => a != this && a is StunAffliction);
      }
      protected override void updateEffects(int deltaTU)
      {
      }
   }
}
