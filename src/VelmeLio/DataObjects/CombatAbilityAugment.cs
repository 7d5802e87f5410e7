/*
 * Asset that modifies a combat ability's damage type, multiplier, flat damage and afflictions.
 * Augment registers it on an ability through AddAugment. getStatsString builds rich text for
 * display, with an inline sprite tag for the damage type's icon.
 */
using UnityEngine;
using VelmeLio.DataObjects;
using VelmeLio.Combat;

namespace VelmeLio.DataObjects
{
    [CreateAssetMenu(fileName = "newAbility", menuName = "VelmeLio/Ability/Combat Augment")]
    public class CombatAbilityAugment : DescriptiveObject
    {
        public DamageType DamageType;
        public float DamageMultiplier;
        public int DamageAddition;
        public Affliction.Data[] Afflictions;

        internal void Augment(CombatAbilityData augAbility)
        {
            augAbility.AddAugment(this);
        }

        public string getStatsString()
        {
            // The multiplier prints as a whole percentage via P0, so 1.5 gives 150%. A positive
            // addition gets a leading +, a negative one shows its own minus sign, and zero is left
            // out; a multiplier of 1.5 with an addition of 3 renders as 150%+3.
            string statString = ShortDesc + "\nDamage: <sprite name=\"" + AfflictionIcons.GetDefaultIcon(DamageType) + "\" tint=\"1\">" + DamageMultiplier.ToString("P0") + (DamageAddition > 0 ? "+" : string.Empty) + (DamageAddition == 0 ? string.Empty : DamageAddition.ToString());
            if (Afflictions.Length > 0)
            {
                statString += "Afflictions:\n";
                foreach (Affliction.Data affData in Afflictions)
                {
                    statString += affData.Name + " " + affData.AfflictionChance;
                }
            }

            return statString;
        }
    }
}
