/*
 * Shows combat events as floating text, placed either at a given position or at an entity's actor.
 * Each method fills a FloatingText.Params with its own colour and motion and hands it to the
 * shared FloatingTextPrinter singleton. Damage is red, armor damage yellow, misses grey and heals
 * blue with a leading plus. Affliction start and end are orange and wrapped in a size-16 rich-text
 * tag. The methods that take an entity read its Actor's transform position.
 */
using UnityEngine;
using CalviLix.Util;
using VelmeLio.ExplorationGame.Scripts.UI;

namespace VelmeLio.Combat
{
   public static class CombatFeedback
   {
      public static void PrintDamage(int value, DamageType type, VelmeLio.Entity.BaseEntity target)
      {
         FloatingText.Params p = new FloatingText.Params();
         p.color = Color.red;
         
         Singleton<FloatingTextPrinter>.Instance.Print(target.Actor.transform.position, value.ToString(), p);
      }

      public static void PrintArmorDamage(int value, VelmeLio.Entity.BaseEntity target)
      {
         FloatingText.Params p = new FloatingText.Params();
         p.color = Color.yellow;
         
         Singleton<FloatingTextPrinter>.Instance.Print(target.Actor.transform.position, value.ToString(), p);
      }

      public static void PrintAffliction(Affliction a, VelmeLio.Entity.BaseEntity target)
      {
         FloatingText.Params p = new FloatingText.Params();
         p.color = new Color(1, 0.5f, 0);
         p.speed = 50;
         p.deceleration = 20;
         p.speedVariation = 20;
         // ToString gives the name and the remaining duration, for example "Stun (30)".
         string desc = "<size=16>"+a.ToString()+"</size>";
         Singleton<FloatingTextPrinter>.Instance.Print(target.Actor.transform.position, desc, p);
      }

      internal static void PrintMiss(Vector3 position)
      {
         FloatingText.Params p = new FloatingText.Params();
         p.color = new Color(0.6f, 0.6f, 0.6f);
         // Lasts one unit and starts fading at once, unlike the heal text, which waits one unit
         // before fading over two.
         p.duration = 1;
         p.fadeStart = 0;
         
         Singleton<FloatingTextPrinter>.Instance.Print(position, "Miss!", p);
      }

      internal static void PrintHealDamage(float value, Vector3 position)
      {
         FloatingText.Params p = new FloatingText.Params();
         p.color = new Color(0.3f, 0.5f, 1);
         p.duration = 2;
         p.fadeStart = 1;
         
         Singleton<FloatingTextPrinter>.Instance.Print(position, "+"+value, p);
      }

      internal static void PrintAfflictionClear(Affliction a, VelmeLio.Entity.BaseEntity target)
      {
         FloatingText.Params p = new FloatingText.Params();
         p.color = new Color(1, 0.5f, 0);
         p.speed = 50;
         p.deceleration = 20;
         p.speedVariation = 20;
         // Shows only the name, for example "Stun Cleared", because the remaining duration no
         // longer matters at this point.
         string desc = "<size=16>"+a.Name+" Cleared</size>";
         Singleton<FloatingTextPrinter>.Instance.Print(target.Actor.transform.position, desc, p);
      }
   }
}
