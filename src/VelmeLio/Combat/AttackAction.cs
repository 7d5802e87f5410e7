/*
 * Carries out one combat ability from an actor against a target cell, and signals the end through
 * the base action's complete(). Execute branches on whether the cell holds an entity. Entity
 * attacks roll once with CombatSolver.ResolveCombat and wait for the target's move to end.
 * Empty-cell attacks roll with CombatSolver.ResolveAttack and either strike destructible cell
 * objects or miss. Each branch then splits on whether the ability has a projectile: melee effects
 * apply on the actor's AttackHit animation event, and projectile effects apply when the projectile
 * reaches its cell. All branches share the stored actor, target cell and ability, and reuse the
 * damage, affliction, audio and formatVerbose helpers.
 */
using CalviLix.Util;
using VelmeLio.DataObjects;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Controller;
using static VelmeLio.ExplorationGame.OverlayTileDrawing;
using VelmeLio.ExplorationGame.Scripts;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cell = VelmeLio.ExplorationGame.Cell;

namespace VelmeLio.Combat
{
    /// <summary>
    /// One action per ability use; the constructor only stores its inputs, so nothing is rolled or
    /// animated until Execute runs.
    /// </summary>
    public class AttackAction : ExecutableAction
    {
        private CombatAbilityData m_ability;
        private Actor m_actor;
        private Cell m_target;
        /// <summary>
        /// Refers to this action from construction until complete() clears it.
        /// </summary>
        private AttackAction m_instance;

        /// <summary>
        /// Set just before an attack animation starts; onAttackFinishedAction compares against it,
        /// so only the end of that animation triggers completion.
        /// </summary>
        private Actor.AnimationType m_animAttackType;

        public AttackAction(Actor actor, Cell target, CombatAbilityData ability)
        {
            m_ability = ability;
            m_actor = actor;
            m_target = target;
            m_instance = this;
        }

        /// <summary>
        /// Every message is tagged with the attacking entity's NameId, so entries from several
        /// actors can be told apart.
        /// </summary>
        private void log(string log, ULog.Verbose v = ULog.Verbose.Normal)
        {
            ULog.Log(log, v, "Combat:" + m_actor.Entity.NameId);
        }

        /// <summary>
        /// Occupancy is checked when the action runs, not when it was built, so a cell that emptied
        /// in between is treated as a tile attack.
        /// </summary>
        public override void Execute()
        {
            log("Execute attack. Target Cell: " + m_target.Position + (m_target.IsOccupied ? " Occupied by " + m_target.Entity.NameId : " Not occupied"));

            if (m_target.IsOccupied)
            {
                attack(m_target.Entity);
            } else
            {
                attackTile(m_target);
            }
        }


        /// <summary>
        /// Each of the three audio helpers logs and returns when its clip is unset, so a missing
        /// clip never interrupts the attack flow.
        /// </summary>
        private void playExecuteAudio()
        {
            if (m_ability.executeAudio == null)
            {
                log("Missing Execute Audio for ability: " + m_ability.name);
                return;
            }

            SoundPlayer.Instance.PlayClip(m_ability.executeAudio);
        }

        private void playHitAudio()
        {
            if (m_ability.onHitAudio == null)
            {
                log("Missing OnHitAudio for " + m_ability.Id);
                return;
            }

            SoundPlayer.Instance.PlayClip(m_ability.onHitAudio);
        }

        private void playMissAudio()
        {
            if (m_ability.onMissAudio == null)
            {
                log("Missing onMissAudio for" + m_ability.Id);
                return;
            }
            SoundPlayer.Instance.PlayClip(m_ability.onMissAudio);
        }

        /// <summary>
        /// Handles a cell without an entity. Without a projectile, the attack lands only if some
        /// cell object is destructible; otherwise miss() ends the action at once. With a
        /// projectile, the shot is fired regardless and can still reach occupants or objects inside
        /// the area effect.
        /// </summary>
        private void attackTile(Cell target)
        {
            log("Attacking Cell");

            if (m_ability.Projectile == null)
            {
                // Try to attack the cell itself
                if (target.CellObjectsHaveProperty(CellObject.Property.Destructible))
                {
                    // Each object gets its own roll and its own animation with its own callback;
                    // the action completes once, when the attack animation ends.
                    foreach (CellObject co in target.GetObjects())
                    {
                        // Cell objects get a defense of 0. The roll and the damage multiplier are
                        // captured per object, so each animation callback applies its own result.
                        var cr= CombatSolver.ResolveAttack(m_actor.Entity.Characteristics.GetAttribute(m_ability.GetAttackAttributeId()).Value.Integer,0, m_actor.Entity.Characteristics.GetAttribute("attribute/accuracy").Value.Integer);
                        var damageMultiplier = m_ability.GetDamageMultiplier(m_actor.Entity);
                        m_actor.Animate(m_ability.AttackAnimType, target.WorldPosition, (t) =>
                        {
                            if (t == m_ability.AttackAnimType)
                            {
                                // Cell objects have no armor, so 0 is passed where direct hits
                                // pass the target's armor.
                                var dmg = cr.CalculateDamage((int)(m_ability.minDamage*damageMultiplier), (int)(m_ability.maxDamage * damageMultiplier), 0, 0.05f);
                                damageCellObject(dmg.damage, co);
                            }
                        }) ; ;
                    }
                    m_actor.OnAnimationComplete(m_ability.AttackAnimType, (t) => complete());
                } else
                {
                    miss();
                }
            }
            else
            {
                // Ranged Attack
                var attackValue = m_actor.Entity.Characteristics.GetAttribute(m_ability.GetAttackAttributeId()).Value;
                // Attack Count
                int attBonus = attackValue.Integer +m_ability.attackMod;
                // An empty cell offers no defense, so only the range penalty lowers the attack
                // value.
                int defBonus = 0;

                int targetRange = target.Distance(m_actor.ActualPositionCell);
                // The penalty comes from the distance to the actor's current cell. For example, if
                // GetRangeHitPenalty returns 2 at range 6, an attribute of 5 with attackMod 1
                // rolls at 5 + 1 - 2 = 4.
                int rangeModifier = m_ability.GetRangeHitPenalty(targetRange);

                CombatResult cr = CombatSolver.ResolveAttack(attBonus - rangeModifier, defBonus, m_actor.Entity.Characteristics.GetAttribute("attribute/accuracy").Value.Integer);
                handleProjectileAttack(cr, target);
            }
        }

        /// <summary>
        /// Applies an already rolled result to a single entity. A hit plays hit audio, computes
        /// damage against the target's armor, logs criticals, applies damage and afflictions with
        /// the attacker's cell as origin, and plays Hurt. A miss only plays audio and logs.
        /// </summary>
        private void resolveDirectAttackEffects(CombatResult result, BaseEntity target)
        {
            if (result.Hit)
            {
                playHitAudio();

                int armor = target.Characteristics.GetAttribute("attribute/armor").Value.Integer;

                var damageMultiplier = m_ability.GetDamageMultiplier(m_actor.Entity);
                // Min and max are scaled by the actor's multiplier and truncated to int; for
                // example, 4–10 with 1.25 becomes 5–12.
                CombatResult.DamageResult damage = result.CalculateDamage((int)(m_ability.minDamage * damageMultiplier), (int)(m_ability.maxDamage*damageMultiplier), armor, m_ability.armorDamageRate);

                if (result.Critical)
                {
                    CombatLog.Log(formatVerbose(m_ability.criticalHitDescription, damage.damage.ToString(),m_actor.Entity.Name, target.Name), "t");
                }
                
                applyDamage(damage, target);
                // The attacker's cell position is passed as the origin of the damage.
                resolveAfflictions(target,  damage, m_actor.ActualPositionCell.Position);

                target.Actor.Animate(Actor.AnimationType.Hurt);
            } else
            {
                playMissAudio();
                // No actor or target is passed, so formatVerbose fills them in from the acting
                // entity and the entity in the primary target cell.
                CombatLog.Log(formatVerbose(m_ability.missDescription, "0"), "n");
            }
        }

        /// <summary>
        /// Starts the attack animation toward the target and defers all damage to the AttackHit
        /// animation event. Completion comes separately, from onAttackFinishedAction when the
        /// animation ends.
        /// </summary>
        private void handleDirectAttack(CombatResult result, BaseEntity target)
        {
            m_animAttackType = m_ability.AttackAnimType;
            Action<Actor.AnimationEvent> doDmg = (e) =>
            {
                if (e == Actor.AnimationEvent.AttackHit)
                {
                    resolveDirectAttackEffects(result, target);

                    // Aux Area Attacks
                    if (m_ability.areaEffect > 0)
                    {
                        // Area cells are gathered around the primary target cell. The primary
                        // target and the attacker's own cell are skipped below, so neither is hit
                        // by this extra pass.
                        var cells = m_ability.GetAreaEffectCells(m_target, m_actor.ActualPositionCell);

                        foreach (var c in cells)
                        {
                            if (!c.IsOccupied) continue;
                            if (c.Position == target.Position) continue;
                            if (c == m_actor.ActualPositionCell) continue;
                            ULog.Log("Handling Auxiliary hit to " + c.Entity.NameId, ULog.Verbose.Normal, "COMBAT");
                            int attBonus = m_actor.Entity.Characteristics.GetAttribute(m_ability.GetAttackAttributeId()).Value.Integer;
                            int defBonus = c.Entity.Characteristics.GetAttribute(m_ability.GetDefenseAttributeId()).Value.Integer;
                            int acc = m_actor.Entity.Characteristics.GetAttribute("attribute/accuracy").Value.Integer;
                            // Each auxiliary occupant gets its own roll against its own defense
                            // attribute, unlike the primary target, whose result came from
                            // ResolveCombat.
                            var auxResult = CombatSolver.ResolveAttack(attBonus, defBonus, acc);

                            resolveDirectAttackEffects(auxResult, c.Entity);
                        }
                    }
                }
            };

            playExecuteAudio();
            m_actor.Animate(m_animAttackType, target.Actor.transform.position, onAttackFinishedAction);
            // doDmg runs on the AttackHit event, so primary and area damage land mid-animation
            // rather than at its end.
            m_actor.OnAnimationEvent(Actor.AnimationEvent.AttackHit, doDmg);
        }

        /// <summary>
        /// Applies base damage and armor damage, then the extra damage of each active augment, and
        /// adds up what the target actually took so one damage number is shown.
        /// </summary>
        private void applyDamage(CombatResult.DamageResult damage, BaseEntity target)
        {
            int amountTaken = target.AddDamage(damage.damage, m_ability.DamageType);
            int armorTaken = target.AddArmorDamage(damage.armorDamage, m_ability.DamageType);

            if (armorTaken > 0)
            {
                CombatFeedback.PrintArmorDamage(armorTaken, target);
            }
            CombatLog.Log(formatVerbose(m_ability.hitDescription, damage.damage.ToString() +" " +m_ability.DamageType, m_actor.Entity.Name,target.Name), "a");

            // Damage Augments
            if (m_ability.ActiveAugments.Length > 0)
            {
                for (int i = 0; i < m_ability.ActiveAugments.Length; i++)
                {
                    var aug = m_ability.ActiveAugments[i];

                    // For example, a base of 10 with an augment addition of 2 and a multiplier of
                    // 0.5 adds 2 + round(5) = 7 more damage of the augment's type.
                    int augmentDamage = aug.DamageAddition + Mathf.RoundToInt(aug.DamageMultiplier * damage.damage);

                    amountTaken += target.AddDamage(augmentDamage, aug.DamageType);

                    CombatLog.Log(formatVerbose(m_ability.hitDescription, aug.DamageType + " " + augmentDamage.ToString(), m_actor.Entity.Name, target.Name), "a");
                }
            }

            // The summed amount is labelled with the ability's main damage type, even when
            // augments added other types.
            CombatFeedback.PrintDamage(amountTaken, m_ability.DamageType, target);
        }

        /// <summary>
        /// Resolves the ability's own afflictions with its damage type, then each augment's
        /// afflictions with that augment's type. All of them receive the base damage value, not
        /// augment damage.
        /// </summary>
        private void resolveAfflictions(BaseEntity target, CombatResult.DamageResult damage, Vector2Int damageOrigin)
        {
            var afflictions = m_ability.Afflictions;

            foreach (var affliction in afflictions)
            {
                Affliction.Resolve(affliction, m_actor.Entity, target, damage.damage, m_ability.DamageType, damageOrigin);
            }

            foreach (var augment in m_ability.ActiveAugments)
            {
                foreach(var aff in augment.Afflictions)
                {
                    Affliction.Resolve(aff, m_actor.Entity, target, damage.damage, augment.DamageType, damageOrigin);
                }
            }
        }

        /// <summary>
        /// Decides where the projectile lands, highlights the affected cells in red, fires, and
        /// applies falloff damage on arrival. The action completes only inside the projectile
        /// callback.
        /// </summary>
        private void handleProjectileAttack(CombatResult result, Cell target)
        {
            var draw = OverlayTileDrawing.Instance.CreateOverlayTileSet();
            var hitCell = m_target;
            int missLevel = 0;
            // calculate miss
            if (!result.Hit)
            {
                missLevel = result.MissLevel;

                log("Projectile Hit Distance: " + missLevel + " HitLevel: " + result.HitLevel + " MissLevel: " + result.MissLevel);
                // A miss scatters the aim by MissLevel cells in a random direction; for example,
                // MissLevel 2 with direction (0.6, 0.8) gives an offset of (1.2, 1.6), which
                // rounds to (1, 2).
                Vector2 hitOffset = UnityEngine.Random.insideUnitCircle.normalized * missLevel;
                Vector2Int destPos = m_target.Position + new Vector2Int(Mathf.RoundToInt(hitOffset.x), Mathf.RoundToInt(hitOffset.y));

                // The line cast runs from the actor's cell toward the scattered point, with a
                // predicate accepting cells that are neither blocked nor occupied, and returns the
                // landing cell.
                hitCell = m_actor.ActualPositionCell.LineCast(destPos, (c) => { return !c.IsBlocked && !c.IsOccupied; }, 100f);
            } else
            {
                hitCell = target;
            }

            // Highlight area affected by attack
            List<Cell> affected = new List<Cell>();
            // Without an area effect, an empty landing cell leaves the list empty, so nothing is
            // damaged and the miss description is logged.
            if (m_ability.areaEffect > 0)
            {
                affected = m_ability.GetAreaEffectCells(hitCell, m_actor.ActualPositionCell);
            }
            // or affect just the hit cell
            else if (hitCell.IsOccupied)
            {
                affected.Add(hitCell);
            }

            foreach (Cell c in affected)
            {
                draw.Draw(c, new Color(1, 0, 0));
            }


            // Effect occurs when projectile hits cell
            FireProjectile(hitCell, () => {
                ULog.Log("Projectile Hit callback", ULog.Verbose.Debug, null);
                playHitAudio();
                playOnHitFx(hitCell);

                int entitiesWithinRange = 0;

                foreach (Cell c in affected)
                {
                    // missLevel is reused as each cell's distance from the landing cell, which
                    // drives the falloff.
                    missLevel = c.Distance(hitCell);

                    var damageMultiplier = m_ability.GetDamageMultiplier(m_actor.Entity);
                    // RandomDamage is scaled and truncated before falloff, and any negative
                    // falloff result is clamped to 0.
                    int falloffDamage = Math.Max(result.CalculateFalloffDamage((int)(m_ability.RandomDamage *damageMultiplier), missLevel, 0.5f), 0);

                    if (c.IsOccupied)
                    {
                        int armor = c.Entity.Characteristics.GetAttribute("attribute/armor").Value.Integer;
                        // The falloff damage goes to CalculateSimpleDamage together with the
                        // occupant's armor and the ability's armor damage rate.
                        var damage = result.CalculateSimpleDamage(falloffDamage, armor, m_ability.armorDamageRate);

                        applyDamage(damage, c.Entity);
                        resolveAfflictions(c.Entity, damage, hitCell.Position);

                        entitiesWithinRange++;
                        c.Entity?.Actor.Animate(Actor.AnimationType.Hurt);
                    } else if (c.CellObjectsHaveProperty(CellObject.Property.Destructible))
                    {
                        foreach(CellObject co in c.GetObjects())
                        {
                            damageCellObject(falloffDamage, co);
                        }
                    }
                }

                // Only occupied cells are counted, so destroying objects alone still logs the miss
                // description.
                if (entitiesWithinRange == 0)
                {
                    CombatLog.Log(formatVerbose(m_ability.missDescription, "0"), "n");
                }

                // Highlights are cleared before completion so they don't outlive the action.
                draw.ClearAll();
                complete();
            });

            m_animAttackType = m_ability.AttackAnimType;
            // This animation has no end callback; completion relies entirely on the projectile
            // callback.
            m_actor.Animate(m_animAttackType, target.WorldPosition);
        }

        /// <summary>
        /// The destruction chance is the damage times a per-point rate: 1% for Durable (checked
        /// first), 5% for Fragile, and 2.5% otherwise. For example, 20 damage on a plain object
        /// gives 0.5; 40 or more reaches 1.0 and always destroys it.
        /// </summary>
        private void damageCellObject(int damage, CellObject co)
        {
            if (co.HasProperty(CellObject.Property.Destructible))
            {
                float chancePerDamage = co.HasProperty(CellObject.Property.Durable) ? 0.01f : (co.HasProperty(CellObject.Property.Fragile) ? 0.05f : 0.025f);
                float needed = damage * chancePerDamage;
                float r = UnityEngine.Random.value;

                log(co.ToString() + ": Chance to destroy " + r.ToString("P0") + " <= " + needed.ToString("P0") +" ? " + (r <= needed));

                if (r <= needed)
                {
                    co.Destroy();
                }
            }
        }

        /// <summary>
        /// The spawned effect is placed at the cell and destroyed after four seconds. Nothing is
        /// spawned when the ability has no effect.
        /// </summary>
        private void playOnHitFx(Cell cell)
        {
            if (m_ability.OnHitEffect != null)
            {
                var fx = GameObject.Instantiate(m_ability.OnHitEffect);
                fx.transform.position = cell.WorldPosition;
                GameObject.Destroy(fx, 4f);
            }
        }

        /// <summary>
        /// Rolls once against the occupant, logs the hit and crit chances, then waits for the
        /// target actor's current move to end before the direct or projectile handler runs.
        /// </summary>
        private void attack(BaseEntity target)
        {
            CombatResult result = CombatSolver.ResolveCombat(m_actor.Entity, m_ability, target, m_target);

            CombatLog.Log("Chance to Hit: " + result.ChanceToHit.ToString("P1") + " Crit Chance: " + result.CritChance.ToString("P1"), "n");

            if (m_ability.Projectile == null)
            {
                m_target.Entity.Actor.OnMoveEnd(() => {
                    handleDirectAttack(result, target);
                });
            } else
            {
                m_target.Entity.Actor.OnMoveEnd(() => {
                    handleProjectileAttack(result, m_target);
                });
            }
        }

        /// <summary>
        /// The end of any other animation is ignored. When the attack animation ends, completion is
        /// delayed by 0.25 seconds.
        /// </summary>
        private void onAttackFinishedAction(Actor.AnimationType type)
        {
            log("Attack Anim Finished");
            if (type == m_animAttackType)
            {
                UnityWait.Wait(() => { complete(); }, 0.25f);
            }
        }

        /// <summary>
        /// Spawns the projectile half a unit above the actor and aims it at the cell. On proximity
        /// it removes the projectile unless it should stay as a decal, then runs handleResult.
        /// </summary>
        private void FireProjectile(Cell target, Action handleResult)
        {
            var proj = Projectile.Create(m_ability.Projectile, m_actor.transform.position + Vector3.up * 0.5f);
            proj.ProjectileArc = m_ability.ProjectileArc;
            proj.Target = target.WorldPosition;
            proj.Speed = m_ability.projectileSpeed;
            proj.transform.rotation = Quaternion.LookRotation(target.WorldPosition - proj.transform.position, proj.transform.up);
            proj.OnProximity(() => {
                if (!m_ability.projectileStayAsDecal){
                    proj.Perish();
                }
                handleResult.Invoke();
            });

            playExecuteAudio();
        }

        /// <summary>
        /// Reached only from a melee attack on an empty cell with nothing destructible; it
        /// completes immediately, with no animation.
        /// </summary>
        void miss()
        {
            log("Attack miss");
            playMissAudio();
            CombatLog.Log(formatVerbose(m_ability.emptyCellAttackDescription, "0"), "n");
            CombatFeedback.PrintMiss(m_target.WorldPosition);
            complete();
        }

        ///<summary>
        ///%v -> value
        ///%a -> actor name
        ///%t -> target name
        ///</summary>
        public string formatVerbose(string template, string value = "0", string actor = null, string target = null)
        {
            // A missing actor defaults to the acting entity. A missing target defaults to the
            // target cell's entity, or to the literal text NULL when the cell is empty.
            if (actor == null)
            {
                actor = m_actor.Entity.Name;
            }
            if (target == null)
            {
                if (m_target.Entity != null)
                {
                    target = m_target.Entity.Name;
                } else
                {
                    target = "NULL";
                }
            }

            // Replacement runs in the order %a, %t, %v, so a name containing %v is itself replaced
            // by the value afterwards.
            string formatted = template;
            if (formatted.Contains("%a"))
            {
                formatted = formatted.Replace("%a", actor);
            }

            if (formatted.Contains("%t"))
            {
                formatted = formatted.Replace("%t", target);
            }

            if (formatted.Contains("%v"))
            {
                formatted = formatted.Replace("%v", value);
            }

            return formatted;
        }

        /// <summary>
        /// Runs the base completion first, then drops the self-reference.
        /// </summary>
        protected override void complete()
        {
            base.complete();
            m_instance = null;
        }
    }
}
