using UnityEngine;
using CalviLix.Json;
using VelmeLio.UINew;
using TMPro;
using VelmeLio.Combat;
using VelmeLio.Entity;

namespace VelmeLio.Entity
{
    /// <summary>
    /// The Gender of this Entity
    /// </summary>
    public enum Gender { Male, Female, Unspecified }

    /// <summary>
    /// The Status of this entity.
    /// <para/>
    /// Use <see cref="EntityStatus.Stunned"/> to allow injured animations, but not directly affect gameplay
    /// </summary>
    public enum EntityStatus {NoStatus, Stunned, Unconscious, Dead}
}
