/*
 * Timed affliction that switches a set of traits on for an entity and off again when it is
 * cleared. The constructor turns every trait on before it prints and logs, and Clear turns the
 * same traits off after the base clear text appears. One negative trait is enough to make the
 * whole buff count as negative, and the description lists each trait's short text.
 */
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using UnityEngine;

namespace VelmeLio.Combat
{
   public class BuffAffliction : Affliction
   {
      public class Params
      {
         private TraitData[] m_traitData;
         private string m_name;
         private int m_duration;
         public Params(string name, int duration, TraitData[] traits)
         {
            m_name = name;
            m_duration = duration;
            m_traitData = traits;
         }
         public int Duration { get{ return m_duration; } }
         public string Name { get{ return m_name; } }
         public TraitData[] TraitData { get{ return m_traitData; } }
      }

      private Params m_data;
      
      public BuffAffliction(BaseEntity entity, Params data) : base(entity, data.Duration)
      {
         m_data = data;
         enableTraits(true);
         CombatFeedback.PrintAffliction(this, entity);
         CombatLog.Log(entity.Name,"a","is affected by","n",data.Name,"v", "("+Duration+")","n");
      }

      /// <summary>
      /// Walks the same array on enable and on disable, so the traits switched off are exactly
      /// those switched on.
      /// </summary>
      private void enableTraits(bool enable)
      {
         foreach(var t in m_data.TraitData)
         {
            Entity.Characteristics.SetTrait(t.Id, enable);
         }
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
            return AfflictionIcons.Buffed;
         }
      }

      public override bool isNegativeEffect
      {
         get 
         {
            // Example: with traits where only the second is negative, this returns true; an empty
            // trait array returns false.
            foreach(var t in m_data.TraitData)
            {
               if(t.isNegativeTrait)
               {
                  return true;
               }
            }
            return false;
         }
      }

      public override string Description
      {
         get
         {
            // Produces the name, the remaining duration and a "Traits:" line, then one line for
            // each trait's short description.
            string desc = m_data.Name+"\nDuration: "+Duration+"\nTraits:";
            foreach(var t in m_data.TraitData)
            {
               desc+="\n"+t.ShortDesc;
            }
            return desc;
         }
      }

      public override void Clear()
      {
         base.Clear();
         enableTraits(false);

         CombatLog.Log(Entity.Name,"a","is no longer affected by","n",m_data.Name,"v");
      }
      protected override void updateEffects(int deltaTU)
      {
      }
   }
}
