/*
 * Declares GolemEntity as a class with no members and no base type.
 */
using UnityEngine;

namespace VelmeLio.Entity
{
    public class GolemEntity
    {
    }
}
