/*
 * A stun that also shoves its entity: the base class stuns, then the entity is moved along the
 * given direction before the knockback is logged. The move casts a line of cells from the entity's
 * cell toward the rounded target point, walks them in order and stops at the first occupied or
 * blocked cell. It deals collision damage there and leaves the entity in the last free cell. Any
 * exception during the move is logged and swallowed, so the stun stays in place even when the move
 * fails.
 */
using CalviLix.Util;
using VelmeLio.ExplorationGame;
using UnityEngine;

namespace VelmeLio.Combat
{
   public class KnockbackAffliction : StunAffliction
   {
      public KnockbackAffliction(VelmeLio.Entity.BaseEntity entity, int duration, float magnitude, Vector2 direction) : base(entity, duration)
      {
         ULog.Log("Knockback duration: "+duration+" Magnitude: "+magnitude+" direction: "+direction, ULog.Verbose.Normal, "Combat");
         try{
            knockbackMove(entity, magnitude, direction);
         }catch(System.Exception e)
         {
            Debug.LogException(e);
         }
         CombatLog.Log(Entity.Name,"a","Is Knocked back("+magnitude+")","n");
      }

      private void knockbackMove(VelmeLio.Entity.BaseEntity e, float magnitude, Vector2 direction)
      {
         // A zero direction normalizes to zero, so newPos equals the current position and no cell
         // is crossed.
         Vector2 force = direction.normalized*magnitude;
         Vector2 newPos = e.Position + force;
         ULog.Log("Resolve Knockback for "+ Entity.Name +" at force: "+force+" -> pos: "+newPos, ULog.Verbose.Info, "Combat");

         VelmeLio.ExplorationGame.Cell currentCell = Level.Instance.Map.GetCell(e.Position);
         VelmeLio.ExplorationGame.Cell destination = currentCell;
         // Example: magnitude 3 from (2,2) along (1,0) aims at (5,2), and the cast is limited to 3
         // cells.
         VelmeLio.ExplorationGame.Cell[] hitCells = currentCell.LineCastAll(new Vector2Int((int)(newPos.x+0.5f), (int)(newPos.y+0.5f)), null, (int)magnitude, false);

         //first cell is next so if it is 0 we drop the dest to our current pos.
         for(int i=0; i<hitCells.Length; i++)
         {
            VelmeLio.ExplorationGame.Cell cell = hitCells[i];
            if(cell.IsOccupied)
            {
               //Entity Collision!
               int damage = (int)(magnitude/2);
               cell.Entity.AddDamage(damage, DamageType.Physical, false);
               Entity.AddDamage(damage, DamageType.Physical, false);

               //Destination is the previous cell. or the current position if this is the first cell.
               if(i>0)
               {
                  destination = hitCells[i-1];
               }else{
                  destination = e.PositionCell;
               }
               CombatLog.Log(cell.Entity.Name + " and "+Entity.Name,"a","Take ","n",damage.ToString(),"v","Damage from collision","n");
               break;
            }else if(cell.IsBlocked){
               // A blocked cell deals the full magnitude, and only to the shoved entity.
               int damage = (int)magnitude;
               Entity.AddDamage(damage, DamageType.Physical, false);
               
               //Destination is the previous cell. or the current position if this is the first cell.
               if(i>0)
               {
                  destination = hitCells[i-1];
               }else{
                  destination = e.PositionCell;
               }

               CombatLog.Log(e.Name,"a","Takes ","n", damage.ToString(),"v", "Damage from collision","n");
               break;
            }
            // Every free cell moves the destination forward; if nothing is hit, the entity ends on
            // the last cell returned, and an empty cast leaves it where it was.
            destination = cell;
         }
         ULog.Log("Knockback Relocating "+ Entity.Name +" to "+newPos, ULog.Verbose.Info, "Combat");
         e.Relocate(destination.Position, direction.normalized*-1 ,false);
      }

      public override string Name
      {
         get
         {
            return "Knockback";
         }
      }

      public override void Clear()
      {
         base.Clear();
      }

      public override string Icon
      {
         get
         {
            return AfflictionIcons.Knockback;
         }
      }

      protected override void updateEffects(int deltaTU)
      {
         // StunAffliction's update does nothing, so knockback has no per-tick effect. Description,
         // inherited from the stun, shows "Knockback" because it reads Name.
         base.updateEffects(deltaTU);
      }
   }
}
