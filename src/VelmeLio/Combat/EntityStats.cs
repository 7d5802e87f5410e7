using UnityEngine;

namespace VelmeLio.Combat
{
    /// <summary>
    /// Types of afflictions an entity can have. Each has a separate way of affecting a character
    /// </summary>
    public enum AfflictionType
    {
        /// <summary>
        /// Magnitude is documented as damage per tick for DamageOverTime and as stat change for
        /// Buff; the other types give it no stated meaning.
        /// </summary>
        Buff,
        DamageOverTime,
        Knockback,
        Stun,
        AIScrambleFaction
    }

    /// <summary>
    /// Types of damage an enitity can take. This damage is what determines the extent
    /// to which an affliction can be countered, where 0 = total counter, and 100 = no counter.
    /// </summary>
    public enum DamageType
    {
        /// <summary>
        /// The counter value runs from 0, a total counter, to 100, no counter, so 30 blocks more of
        /// an affliction than 80. Member order sets the integers, Physical 0 through Starvation 6;
        /// inserting one renumbers those after it.
        /// </summary>
        Physical,
        Burn,
        Freeze,
        Electricity,
        Poison,
        Virus,
        Starvation
    }

    /// <summary>
    /// Defines what is needed for an affliction to be traded off between an <see cref="AfflictionPanel"/> and a <see cref="EntityAffliction"/>
    /// </summary>
    public interface IAffliction
    {
        /// <summary>
        /// <para>The initial duration the affliction was created with.</para>
        /// <para>Used to calculate remaining duration percentages.</para>
        /// </summary>
        int InitialDuration { get; }
        /// <summary>
        /// <para>The current/remaining duration of the affliction.
        /// When this goes to 0, the affliction ends.</para>
        /// </summary>
        int Duration { get; }
        /// <summary>
        /// <para>Affliction value. Depends on the type passed in should this affliction repeat and have an effect after the initial duration.
        /// <list type="number">
        ///     <item>
        ///         <term><see cref="AfflictionType.DamageOverTime"/></term>
        ///         <description>Damage taken per tick.</description>
        ///     </item>
        ///     <item>
        ///         <term><see cref="AfflictionType.Buff"/></term>
        ///         <description>Amount your stats are changed by</description>
        ///     </item>
        /// </list>
        /// </para>
        /// </summary>
        int Magnitude { get; }
        /// <summary>
        /// The name of the affliction.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Path for the icon that represents this affliction.
        /// </summary>
        string Icon { get; }
        /// <summary>
        /// Whether or not the effect is bad for the entity or not.
        /// </summary>
        bool isNegativeEffect { get; }
        /// <summary>
        /// Details for what the affliction affects.
        /// </summary>
        string Description { get; }
    }
}
