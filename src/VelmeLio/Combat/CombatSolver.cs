/*
 * Turns attributes and traits into combat numbers. ResolveCombat reads the attacker's attack
 * attribute plus the ability's modifier, the target's defense if it has one, and the attacker's
 * accuracy for crits. It subtracts a range penalty based on the Manhattan distance to the targeted
 * cell and passes the result to ResolveAttack, which fills a CombatResult with the hit chance, the
 * crit chance and a roll. The affliction helpers turn trait counts into an advantage and the
 * advantage into a chance.
 */
using CalviLix.Util;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using UnityEngine;

namespace VelmeLio.Combat
{
   public static class CombatSolver
   {
      public static CombatResult ResolveCombat(BaseEntity attacker, CombatAbilityData ability, BaseEntity target, Cell cell)
      {
         int attack = 10;
         int defense = 0; //default 0 - no defense for entities without def attrib value.
         int crit = 0;

         string attackAttribId = ability.GetAttackAttributeId();
         RoundableFloat atkRngValue = attacker.Characteristics.GetAttribute(attackAttribId).Value;
         attack = atkRngValue.Integer + ability.attackMod;

         if(target != null)
         {
            Attribute defAttrib = target.Characteristics.GetAttribute(ability.GetDefenseAttributeId());
            if(defAttrib != null)
            {
               RoundableFloat defValue = defAttrib.Value;
               defense = defValue.Integer;
            }
         }

         crit = attacker.Characteristics.GetAttribute("attribute/accuracy").Value.Integer;
         Vector2Int delta = cell.Position - attacker.Position;
         // Grid steps with no diagonals: a delta of (3, -2) gives a distance of 5.
         int dist = Mathf.Abs(delta.x) + Mathf.Abs(delta.y);
         //Modify Hit Chance for Range
         int rangeHitPenalty = ability.GetRangeHitPenalty(dist);         
         return ResolveAttack(attack-rangeHitPenalty, defense, crit);
      }

      public static float ChanceToHit(int attack, int defense, float multiplier)
      {
         // Example: attack 12, defense 10 and multiplier 1 give 0.6. The result is clamped to 0.05
         // to 0.95. ResolveAttack uses ChanceToHit2, not this method.
         int dif = attack - defense;
         //each attack/defense difference increases the chance to hit by 5%
         float chance = (dif*0.05f+0.5f)*multiplier;

         //bounds check 5 to 95% -- 1 in 20 chance to miss or hit.
         chance = Mathf.Max(0.05f, Mathf.Min(0.95f, chance));

         return chance;
      }

      public static float ChanceToHit2(int attack, int defense, float curveSmooth = 5)
      {
         float difference = attack - defense;
         float arbitraryBalancePoint = 0.5f;
         // Halves the distance from certainty every curveSmooth points of difference: a difference
         // of 5 gives 0.25, which becomes 0.75 for the attacker and stays 0.25 when defense leads
         // by 5. A difference of 0 counts as non-negative and gives 0.5.
         float chance = arbitraryBalancePoint*Mathf.Pow(arbitraryBalancePoint, Mathf.Abs(difference)/curveSmooth);
         if(Mathf.Sign(difference) >= 0f)
            chance = 1f - chance;
         return chance;
      }

      public static float CriticalChance(int criticalHit)
      {
         // Half a percent per accuracy point: accuracy 10 gives 0.05. This is not clamped.
         return criticalHit*0.005f;
      }

      public static CombatResult ResolveAttack(int attack, int defense, int criticalHit)
      {
         CombatResult result = new CombatResult();
         
         result.ChanceToHit = ChanceToHit2(attack, defense, 5);

         result.CritChance = CriticalChance(criticalHit);

         result.Roll = UnityEngine.Random.value;

         // A crit needs a hit and then a second, independent roll, so a result that misses never
         // has Critical set.
         if(result.HitLevel > 0 && UnityEngine.Random.value <= result.CritChance)
         {
            result.Critical = true;
         }
         return result;
      }

      public static float GetAfflictionChance(Affliction.Data affData, int advantage)
      {
         // Not clamped; see Affliction.Resolve for how chances above 1 or below 0 behave.
         return affData.AfflictionChance+advantage*0.1f;
      }
      public static int CalculateAdvantage(BaseEntity attacker, BaseEntity defender, string[] attackerTraits, string[] defenderTraits)
      {
         // A missing attacker or defender counts as zero matching traits, so the advantage can be
         // negative.
         int advantage = attacker != null?attacker.Characteristics.GetTraitCount(attackerTraits):0;
         advantage -= defender != null?defender.Characteristics.GetTraitCount(defenderTraits):0;

         return advantage;
      }
   }
}
