/*
 * Base data for abilities: icon, usage type and resource cost, plus abstract hooks that subclasses
 * fill for building actions, targeting and time cost. GetResourceCost charges the cost on just one
 * of the two calls, picked by the consumption type. Cost formats a text followed by a TextMesh Pro
 * sprite tag.
 */
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Controller;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.Inventory;
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.DataObjects
{
    public abstract class AbilityData : DescriptiveObject
    {
        public enum Usage { Target, TargetSelf, PassiveSelf }
        public enum ConsumptionType { Immediate, OnPrepare}
        public Sprite icon;
        public Usage usageType;

        public ResourceData resourceType;
        public int resourceCost;
        public ConsumptionType resourceConsumptionType;
        public abstract ExecutableAction GetAction(Actor actor, Cell target);
        public abstract ExecutableAction GetPrepareAction(Actor actor, Cell target);
        public abstract bool UsableFor(Cell from, Cell to);
        public abstract List<Cell> GetPossibleTargetCells(Cell center);
        public abstract int GetTimeUnits(bool needPrepare);
        public abstract bool RequirePreparation { get; }

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        public int GetResourceCost(bool needPrepare)
        {
            // For example, OnPrepare with a cost of 3 returns 3 when needPrepare is true and 0
            // otherwise; Immediate is the reverse.
            return (needPrepare && resourceConsumptionType == ConsumptionType.OnPrepare) || (!needPrepare && resourceConsumptionType == ConsumptionType.Immediate) ? resourceCost : 0;
        }


        public class Cost
        {
            internal static string TimeUnitIcon = "IconAtlasUI2_9";
            private string m_text;
            private string m_sprite;
            private Color m_color;

            public Cost(string text, Sprite sprite)
            {
                m_text = text;
                // A null sprite leaves the name null, so ToTMPSpriteAssetText later returns an
                // empty string.
                m_sprite = sprite?.name;
            }

            public Cost(string text, string spriteName)
            {
                m_text = text;
                m_sprite = spriteName;
            }

            /// <summary>
            /// Returns empty when there is no sprite name, dropping the text as well. Otherwise it
            /// returns the text, a space, then a sprite tag with tint enabled.
            /// </summary>
            public string ToTMPSpriteAssetText()
            {
                if (m_sprite == null) return string.Empty;
                string s = "<sprite name=\"" + m_sprite + "\" tint=\"1\">";
                return m_text + " " + s ;
            }
        }



    }
}
