/*
 * Asset defining an attack ability and the rules it follows in combat. These cover range and
 * minimum range under a selectable distance function, line of sight, an accuracy penalty with
 * distance, a damage roll, an area of effect, and the attribute ids used to attack and defend.
 * GetPossibleTargetCells and UsableFor decide targets, and GetPrepareAction and GetTimeUnits split
 * the cost into an optional reload step and the attack itself. GetAreaEffectCells picks the cells
 * an attack reaches around its impact point. Augments added at run time are kept in a list and
 * appended to ShortDesc, which RemoveAugment undoes.
 */
using System.Collections.Generic;
using UnityEngine;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.Combat;
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using VelmeLio.DataObjects;
using CalviLix.Util;

namespace VelmeLio.DataObjects
{
    [CreateAssetMenu(fileName = "newAbility", menuName = "VelmeLio/Ability/Combat")]
    public class CombatAbilityData : AbilityData
    {
        public enum AbilityType
        {
            Melee = 0,
            Ranged,
            Magic,
        }

        public enum DistanceAlgorithm
        {
            None = 0,
            Manhattan,
            Euclidean,
            CellCountNearest
        }

        [Header("Time Unit variables")]
        [Tooltip("Base TU cost to attack")]
        public int baseTU;
        [Tooltip("Preparation cost. Required after activation. If 0, no preparation required")]
        public int prepareTU;

        [Header("Combat Properties")]
        public AbilityType type;
        public float range;
        public float minRange;
        public int attackMod;
        public int minDamage;
        [Tooltip("For Direct attacks Max Damage should not be greater than minDamage + 10")]
        public int maxDamage;
        public int areaEffect;
        public DamageType DamageType;
        public CombatAbilityAugment[] PossibleAugments;
            
        [Header("Affliction Properties")]
        public Affliction.Data[] Afflictions;

        [Header("Animation")]
        public Actor.AnimationType AttackAnimType;

        [Header("Effects")]
        public GameObject OnHitEffect;
        public GameObject Projectile;
        public Projectile.Arc ProjectileArc;
        public bool projectileStayAsDecal;

        [Header("Audio")]
        public AudioClip executeAudio;
        public AudioClip onHitAudio;
        public AudioClip onMissAudio;

        /// <summary>
        /// Used by GetRange, which handles only Manhattan and Euclidean; other values log an error
        /// and give a distance of 0.
        /// </summary>
        public DistanceAlgorithm rangeFunction = DistanceAlgorithm.Manhattan;
        [Tooltip("How many points of Attack is reduced per unit of distance > minAccPenaltyRange")]
        public float AccPenaltyFactor = 1;
        public int minAccPenaltyRange = 3;
        /// <summary>
        /// Chooses both the cell estimate in AreaEffectCellCount and the search that
        /// GetAreaEffectCells runs.
        /// </summary>
        public DistanceAlgorithm aoeFunction = DistanceAlgorithm.Manhattan;
        [Range(0, 0.1f), Tooltip("Affects how often attack will damage armor, in (square) relation to damage")]
        public float armorDamageRate = 0.05f;
        public float projectileSpeed = 10;

        [Header("Verbose")]
        public string hitDescription = "%a hits %t for %v damage";
        public string criticalHitDescription = "%a critically hits %t for %v damage";
        public string missDescription = "%a swings at %t, but misses";
        public string emptyCellAttackDescription = "%a swings at the air like a madman";
        public string prepareActionDescription = " %a prepares %t";

        /// <summary>
        /// Private and without SerializeField, so Unity does not save it, and it starts empty for
        /// each loaded or instantiated copy.
        /// </summary>
        List<CombatAbilityAugment> m_activeAugments = new List<CombatAbilityAugment>();

        /// <summary>
        /// Reads the entity's damage attribute matching the ability type (melee, ranged or spell);
        /// an unexpected type logs a warning and yields a neutral 1.
        /// </summary>
        public float GetDamageMultiplier(BaseEntity e)
        {
            switch (type)
            {
                case AbilityType.Melee:
                    return e.Characteristics.GetAttribute("attribute/damage/melee").Value.Value;
                case AbilityType.Ranged:
                    return e.Characteristics.GetAttribute("attribute/damage/ranged").Value.Value;
                case AbilityType.Magic:
                    return e.Characteristics.GetAttribute("attribute/damage/spell").Value.Value;
                default:
                    ULog.Log("unknown ability type " + type, ULog.Verbose.Warning);
                    return 1f;
            }
        }

        public int AreaEffectCellCount
        {
            get
            {
                if (aoeFunction == DistanceAlgorithm.Manhattan)
                {
                    // Manhattan counts 4 × (1 + 2 + … + areaEffect) ring cells, so areaEffect 2
                    // gives 2·3/2·4 = 12, and areaEffect 0 means only the struck cell, 1. The
                    // product a·(a+1) is always even, so dividing by 2 is exact.
                    return areaEffect == 0 ? 1 : (areaEffect * (areaEffect + 1) / 2 * 4);
                }
                else if (aoeFunction == DistanceAlgorithm.Euclidean)
                {
                    // Circle area, truncated: areaEffect 2 gives 12.56, which becomes 12.
                    return (int)(Mathf.PI * areaEffect * areaEffect);
                }
                else if(aoeFunction == DistanceAlgorithm.CellCountNearest)
                {
                    // For CellCountNearest, and for None below, the count is areaEffect itself.
                    return areaEffect;
                }
                return areaEffect;
            }
        }

        /// <summary>
        /// Any positive prepareTU makes the ability need a separate preparation step.
        /// </summary>
        public override bool RequirePreparation => prepareTU > 0;
        /// <summary>
        /// UnityEngine's integer Random.Range excludes its upper bound, so the +1 makes maxDamage
        /// reachable; bounds of 2 and 5 roll 2 through 5.
        /// </summary>
        public int RandomDamage => Random.Range(minDamage, maxDamage + 1);

        /// <summary>
        /// Returns a copy of the list, so callers can change the active set only through AddAugment
        /// and RemoveAugment.
        /// </summary>
        public CombatAbilityAugment[] ActiveAugments => m_activeAugments.ToArray();

        public void AddAugment(CombatAbilityAugment a)
        {
            // Duplicates are not checked: adding the same augment twice stores it twice and
            // appends its name twice.
            m_activeAugments.Add(a);
            ShortDesc = ShortDesc + " (" + a.ShortDesc + ")";

            ULog.Log($"Ability {Id} Augmented -> {ShortDesc}", ULog.Verbose.Debug);
        }

        /// <summary>
        /// Undoes AddAugment: drops the augment and the last " (name)" it added to ShortDesc. An
        /// augment that is not active changes nothing.
        /// </summary>
        public void RemoveAugment(CombatAbilityAugment a)
        {
            if (!m_activeAugments.Remove(a))
                return;
            string suffix = " (" + a.ShortDesc + ")";
            // Ordinal LastIndexOf finds the newest copy of the suffix, so removing one of two
            // identical augments strips one name and keeps the other. If ShortDesc lacks the
            // suffix, only the list entry is removed.
            int index = ShortDesc.LastIndexOf(suffix, System.StringComparison.Ordinal);
            if (index >= 0)
                ShortDesc = ShortDesc.Remove(index, suffix.Length);

            ULog.Log($"Ability {Id} Augment removed -> {ShortDesc}", ULog.Verbose.Debug);
        }

        protected override void OnEnable()
        {
            // Runs the base Id fallback first, then registers the projectile and hit-effect
            // prefabs, when they are set, with PrefabLoader's preload list.
            base.OnEnable();
            if (Projectile != null)
            {
                PrefabLoader.AddToPreloadList(Projectile);
            }

            if (OnHitEffect != null)
            {
                PrefabLoader.AddToPreloadList(OnHitEffect);
            }
        }

        public override VelmeLio.ExplorationGame.Controller.ExecutableAction GetAction(Actor actor, Cell target)
        {
            return new AttackAction(actor, target, this);
        }

        public override VelmeLio.ExplorationGame.Controller.ExecutableAction GetPrepareAction(Actor actor, Cell target)
        {
            // With a preparation cost, the prepare step is a ReloadAction on the user alone;
            // otherwise it is the attack itself.
            if (prepareTU > 0)
            {
                return new ReloadAction(actor, this);
            }
            else
                return GetAction(actor, target);
        }

        public override bool UsableFor(Cell origin, Cell targetCell)
        {
            // This local holds the measured distance; this.range below is the ability's reach,
            // passed to the line-of-sight check.
            float range = GetRange(origin, targetCell);
            // Targets closer than minRange are rejected before the line-of-sight test runs.
            bool usable = range >= minRange;
            if (usable)
            {
                if (!origin.HasLineOfSight(targetCell, this.range))
                {
                    usable = false;
                }
            }
            return usable;
        }

        public float GetRange(Cell from, Cell to)
        {
            switch(rangeFunction)
            {
                case DistanceAlgorithm.Manhattan:
                    return from.Distance(to);
                case DistanceAlgorithm.Euclidean:
                    return from.DistanceEuclidean(to);
                default:
                    ULog.Log("No Distance Algorithm selected for ability: " + Id, ULog.Verbose.Error);
                    // Returning 0 lets UsableFor pass the minRange check only when minRange is 0
                    // or less.
                    return 0;
            }
        }

        public override List<Cell> GetPossibleTargetCells(Cell center)
        {
            float startSearchTime = Time.realtimeSinceStartup;
            BFS.Matcher matchFunc = (c) =>
            {
                // The user's own cell is never a target; every other cell needs line of sight
                // within range.
                return c != center && center.HasLineOfSight(c, this.range);  
            };
            // Depth is the range truncated plus 2, so range 4.5 searches 6 steps; the
            // line-of-sight matcher does the actual range limiting.
            List<Cell> posTargets = new BFS(Level.Instance.Map.Cells).Search(center, (int)range + 2, matchFunc);

            float searchDuration = Time.realtimeSinceStartup - startSearchTime;
            ULog.Log("GetPossibleTargetCells search time: " + searchDuration * 1000 + "ms", ULog.Verbose.Debug);
            return posTargets;
        }

        public override int GetTimeUnits(bool needPrepare)
        {
            if (needPrepare)
            {
                return prepareTU;
            }
            return baseTU;
        }

        /// <summary>
        /// The penalty starts at minAccPenaltyRange and is truncated to int. With
        /// minAccPenaltyRange 3 and factor 1, range 3 gives 0 and range 5.5 gives 2; shorter ranges
        /// give 0.
        /// </summary>
        public int GetRangeHitPenalty(float range)
        {
            if(range >= minAccPenaltyRange)
            {
                float v = range - minAccPenaltyRange;
                float p = v * AccPenaltyFactor;
                return (int)p;
            }
            return 0;
        }

        public List<Cell> GetAreaEffectCells(Cell point, Cell origin = null)
        {
            // Both Cell.NULL and a null reference mean there is no impact point, and both give an
            // empty list.
            if(point == Cell.NULL || point == null)
            {
                ULog.Log("Null Point", ULog.Verbose.Error);
                return new List<Cell>();
            }
            if(origin == null)
            {
                // Without an origin, the CellCountNearest range is measured from the impact point
                // itself.
                origin = point;
            }

            try
            {
                BFS bfs = new BFS(Level.Instance.Map.Cells);
                if(aoeFunction == DistanceAlgorithm.CellCountNearest)
                {
                    // Search depth is AreaEffectCellCount squared, so areaEffect 3 searches 9
                    // steps. The matcher keeps occupied cells within areaEffect of the point and
                    // within the ability's range of the origin, both measured as Euclidean
                    // distance.
                    List<Cell> foundCells = bfs.Search(point, AreaEffectCellCount * AreaEffectCellCount, (c) =>
                    {
                        float rangeFromOrigin = c.DistanceEuclidean(origin);
                        float distToNearest = c.DistanceEuclidean(point);
                        bool isUsable = rangeFromOrigin <= range && distToNearest <= areaEffect && c.IsOccupied;
                        return isUsable;
                    });
                    return foundCells;
                }
                // Other modes pass AreaEffectCellCount to SearchArea and keep unblocked cells
                // whose GetRange from the point is strictly below areaEffect.
                return bfs.SearchArea(point, AreaEffectCellCount, (c) =>
                {
                    return !c.IsBlocked && GetRange(point, c) < areaEffect;
                });
            }
            catch (System.Exception e)
            {
                // Any exception thrown during the search is logged and turned into an empty list,
                // so it does not reach callers.
                Debug.LogException(e);
                return new List<Cell>();            
            }
        }

        internal int GetLethality()
        {
            // Integer damage per time unit, scaled by 10: damage 2 to 6 with baseTU 20 gives 80 /
            // 20 = 4. Expects baseTU above 0.
            return (minDamage + maxDamage) * 10 / baseTU;
        }

        internal bool AcceptAugment(CombatAbilityAugment augment)
        {
            // Matches by Id, so an instantiated copy of an allowed augment is accepted as well.
            return System.Array.Exists(PossibleAugments, (data) => { return data.Id == augment.Id; });
        }

        internal string GetAttackAttributeId()
        {
            switch(type)
            {
                case AbilityType.Melee:
                    return "attribute/fighting";
                case AbilityType.Ranged:
                    return "attribute/accuracy";
                case AbilityType.Magic:
                    return "attribute/magic";
                default:
                    return "attribute/fighting";
            }
        }

        internal string GetDefenseAttributeId()
        {
            switch(type)
            {
                case AbilityType.Melee:
                    return "attribute/evasion";
                case AbilityType.Ranged:
                    // Ranged attacks have no defending attribute, so callers get null here instead
                    // of an id.
                    return null;
                case AbilityType.Magic:
                    return "attribute/magic";
                default:
                    return "attribute/evasion";
            }
        }

        /// <summary>
        /// Lazy singleton; the first Instance read loads every CombatAbilityData under Resources
        /// Data/Abilities.
        /// </summary>
        public class Loader : DataObjectLoader<CombatAbilityData>
        {
            public static Loader m_instance;
            public static Loader Instance
            {
                get
                {
                    if (m_instance == null)
                    {
                        m_instance = new Loader();
                    }
                    return m_instance;
                }
            }

            protected override void LoadAll()
            {
                LoadedData = new List<CombatAbilityData>(Resources.LoadAll<CombatAbilityData>("Data/Abilities"));
            }
        }
    }
}
