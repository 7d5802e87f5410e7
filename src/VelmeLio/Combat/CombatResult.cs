/*
 * Holds one attack roll and derives from it how well the attack hit or missed and how much damage
 * and armor wear it deals. CombatSolver fills ChanceToHit, CritChance, Roll and Critical. HitLevel
 * and MissLevel are computed from Roll on first read and then cached, so those fields must be set
 * before either is read. CalculateDamage uses the hit level to raise the damage floor, and
 * CalculateSimpleDamage then applies armor or crit penetration and rolls armor wear.
 */
using CalviLix.Util;
using VelmeLio.ExplorationGame;
using UnityEngine;

namespace VelmeLio.Combat
{
   public class CombatResult
   {
      public struct DamageResult
      {
         public int damage;
         public int armorDamage;
         public DamageResult(int dmg, int armorDmg)
         {
            damage = dmg;
            armorDamage = armorDmg;
         }
      }

      public bool Critical;
      public float ChanceToHit;
      public float CritChance;
      public float Roll;
      public float ChanceToNotDamageArmor;
      /// <summary>
      /// -1 marks a level that has not been computed yet; any computed level is 0 to 10.
      /// </summary>
      private int m_hitLevel = -1;
      private int m_missLevel = -1;

      public CombatResult()
      {
      }

      public int HitLevel
      {
         get
         {
            // Each extra level requires Roll to pass a threshold multiplied by the hit chance
            // again. With ChanceToHit 0.8 and Roll 0.5 the thresholds are 0.8, 0.64 and 0.512, all
            // passed, then 0.4096 fails, giving level 3. A hit chance of 1 runs up to the cap of
            // 10.
            if(m_hitLevel == -1)
            {
               m_hitLevel = 0;
               float chance = ChanceToHit;
               while(Roll <= chance && m_hitLevel < 10)
               {
                  m_hitLevel++;
                  chance *= ChanceToHit;
               }
            }
            return m_hitLevel;
         }
      }

      public int MissLevel
      {
         get
         {
            if(m_missLevel == -1)
            {
               m_missLevel = 0;
               float chance = 1-ChanceToHit;
               // Mirrors HitLevel from the other end: with ChanceToHit 0.8 and Roll 0.9, 0.1 < 0.2
               // gives level 1, and then 0.1 < 0.04 fails.
               while(1-Roll < chance && m_missLevel < 10)
               {
                  m_missLevel++;
                  chance *= 1-ChanceToHit;
               }
            }
            return m_missLevel;
         }
      }

      public bool Hit { get{return HitLevel>0;} }

      public DamageResult CalculateSimpleDamage(int damage, int armor, float armorDamageChance=0.05f)
      {
         if(Critical)
         {
            ULog.Log("Critical Damage", ULog.Verbose.Normal, "COMBAT");
            //armor penetration crit
            damage -= (int)(armor*0.5f);
            // Example: damage 10, armor 4, hit level 3 gives 10 - 2 = 8, then 8 * 2 + 0.3 = 16.3,
            // truncated to 16. The hit-level bonus adds a whole point only at level 10.
            damage = (int)(damage*2.0f + (HitLevel*0.1f));
         }else{
            ULog.Log("Normal Damage", ULog.Verbose.Normal, "COMBAT");
            damage -= armor;
         }

         int remainder = Mathf.Max(damage, 0);

         ULog.Log("Final Damage: "+remainder, ULog.Verbose.Normal, "COMBAT");

         // Receives the damage before clamping. For zero or negative damage the no-wear chance is
         // at least 1, so no armor wear is rolled.
         int armorDamage = GetArmorDamage(damage, armor, armorDamageChance);

         return new DamageResult(remainder, armorDamage);
      }

      private int GetArmorDamage(int damage, int armor, float armorDamageBaseChance = 0.05f)
      {
         // Each damage point is a separate chance to spare armor: damage 10 at 0.05 gives 0.95^10,
         // which is about 0.60.
         float damageChanceToNotDamageArmor = Mathf.Pow(1f-armorDamageBaseChance, damage);
         ChanceToNotDamageArmor = damageChanceToNotDamageArmor;

         int armorDamage = 0;
         // Every further point of wear needs another failed roll, and the total never exceeds the
         // armor value.
         while(UnityEngine.Random.value > damageChanceToNotDamageArmor && armorDamage < armor)
         {
            armorDamage++;
         }
         return armorDamage;
      }

      public DamageResult CalculateDamage(int min, int max, int armor, float armorDamageChance=0.05f)
      {   
         //damage
         //floor = (max-min) * (level-1) * 0.1f
         //eg: hit level 5: max 10; min 5: (10-5)*(5-1)*0.1f = 2
         //damage = rand(min+2, max+1)
         int hitLevel = HitLevel;
         // Hit level 0 makes the floor negative: with min 5 and max 25, (20 * -1 * 0.1) = -2, so
         // rolls can start at 3. At the cap of 10 the floor reaches 90% of the spread.
         int floor = (int)((max-min) * (hitLevel-1) * 0.1f);
         // The integer Random.Range excludes its max, so max + 1 lets max itself be rolled.
         int dmg = UnityEngine.Random.Range(floor+min, max+1);
         ULog.Log("Rolled damage: "+dmg, ULog.Verbose.Normal, "COMBAT");
         DamageResult result = CalculateSimpleDamage(dmg, armor, armorDamageChance);
         string combatLogEntry = "HitLevel: "+hitLevel+" / Damage: "+(floor+min)+"("+min+") - "+max+" (-"+armor+") +"+(Critical?" Crit!":"")+" => "+result.damage +" Armor Damage: "+result.armorDamage;
         CombatLog.Log(combatLogEntry, "n");
         ULog.Log(combatLogEntry, ULog.Verbose.Normal, "COMBAT");

         return result;
      }

      internal int CalculateFalloffDamage(int damage, int distance, float falloff=0.5f)
      {
         // Rounds after every step, and Mathf.RoundToInt rounds halves to even: 10 over distance 2
         // at 0.5 gives 5, then 2.5, which rounds to 2. A distance of zero or less returns the
         // damage unchanged.
         float dmg = damage;
         while(distance > 0)
         {
            distance--;
            dmg = dmg*falloff;
            dmg = Mathf.RoundToInt(dmg);
         }

         return Mathf.RoundToInt(dmg);
      }
   }
}
