/*
 * Wraps a combat ability augment as a timed affliction. The constructor adds the augment to the
 * entity at once, and Clear removes that same augment object and logs the end. The augment, its
 * display name and its duration travel together in a Params object, and Description appends the
 * augment's stats string. Per-tick updates do nothing, so the augment stays unchanged until Clear
 * is called.
 */
using CalviLix.Util;
using VelmeLio.DataObjects;
using UnityEngine;

namespace VelmeLio.Combat
{
   public class AbilityAugmentAffliction : Affliction
   {
      /// <summary>
      /// Bundles what the constructor needs; Duration is read inside the base constructor call, so
      /// a null Params throws before any field is set.
      /// </summary>
      public class Params
      {
         public CombatAbilityAugment m_data;
         private string m_name;
         private int m_duration;
         public Params(string name, int duration, CombatAbilityAugment augmentData)
         {
            m_name = name;
            m_duration = duration;
            m_data = augmentData;
         }
         public int Duration { get{ return m_duration; } }
         public string Name { get{ return m_name; } }
         public CombatAbilityAugment AugmentData { get{ return m_data; }}
      }

      private Params m_data;
      
      public AbilityAugmentAffliction(VelmeLio.Entity.BaseEntity entity, Params data) : base(entity, data.Duration)
      {
         m_data = data;
         entity.AddAbilityAugment(data.AugmentData);
         ULog.Log("receives augmentation: "+data.Name, ULog.Verbose.Debug, entity.NameId);
         CombatFeedback.PrintAffliction(this, entity);

         playAugmentFX();
      }

      private void playAugmentFX()
      {
         ULog.Log("TODO Play some FX for augmentation Affliction", ULog.Verbose.Debug);
      }
      
      public override string Name
      {
         get
         {
            return m_data.Name;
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
            return AfflictionIcons.Augmented;
         }
      }

      public override bool isNegativeEffect
      {
         get 
         {
            return false;
         }
      }

      public override string Description
      {
         get
         {
            return Name+"\nDuration: "+Duration+"\n"+m_data.AugmentData.getStatsString();
         }
      }

      public override void Clear()
      {
         base.Clear();

         // Removes the exact augment object that the constructor added, so the Params held here
         // must still hold that object when Clear runs.
         this.Entity.RemoveAbilityAugment(m_data.AugmentData);

         CombatLog.Log(Entity.Name,"a","is no longer augmented","n");
      }
      protected override void updateEffects(int deltaTU)
      {
      }
   }
}
