/*
 * Maps afflictions to sprite names in an icon atlas. It holds one constant per named effect, a
 * lookup by affliction type and, for damage over time, a lookup by damage type. Damage types
 * without their own constant fall back to the icon of the matching damage-resistance attribute;
 * any exception in that lookup is logged and yields "?".
 */
using VelmeLio.DataObjects;
using static VelmeLio.Entity.Characteristics;
using UnityEngine;

namespace VelmeLio.Combat
{
   public static class AfflictionIcons
   {
      public const string Burning = "IconAtlasUI2_42";
      public const string Bleeding = "IconAtlasUI2_36";
      public const string Confused = "IconAtlasUI2_30";
      public const string Knockback = "IconAtlasUI2_24";
      public const string Poisoned = "IconAtlasUI2_18";
      public const string Stunned = "IconAtlasUI2_12";
      public const string Buffed = "IconAtlasUI2_0";
      public const string Debuffed = "IconAtlasUI2_3";
      public const string Augmented = "IconAtlasUI2_26";

      internal static string GetDefaultIcon(DamageType dt)
      {
         // Any failure along this chain, such as a damage type with no resistance attribute or
         // missing data, falls through to the catch.
         try{
            AttributeId id = AttributeId.GetDamageResistanceId(dt);
            return AttributeData.Loader.Instance.GetData(id).icon.name;
         }catch(System.Exception e){
            Debug.Log(e);
            return "?";
         }
      }

      internal static string FromType(AfflictionType afflictionType, DamageType dt)
      {
         switch(afflictionType){
            case AfflictionType.DamageOverTime:
               return DamageOverTimeIcon(dt);

            case AfflictionType.Knockback:
               return Knockback;

            case AfflictionType.Stun:
               return Stunned;

            case AfflictionType.Buff:
               return Debuffed;

            case AfflictionType.AIScrambleFaction:
               return Confused;
            
            default:
               // Unknown affliction types give null, so callers must cope with a missing icon
               // name.
               return null;
         }
      }

      private static string DamageOverTimeIcon(DamageType dt)
      {
         switch(dt)
         {
            case DamageType.Burn:
               return Burning;

            case DamageType.Physical:
               return Bleeding;

            case DamageType.Poison:
               return Poisoned;

            default:
               return GetDefaultIcon(dt);
         }
      }
   }
}
