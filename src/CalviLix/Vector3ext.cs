/*
 * Extends the unsigned angle to 0–360 degrees, using right to tell which side the target is on.
 */
using UnityEngine;
namespace CalviLix
{
    public static class Vector3ext
    {
        public static float angle360(this Vector3 from, Vector3 to, Vector3 right)
        {
            float angle = Vector3.Angle(from, to);
            return (Vector3.Angle(right, to) > 90f) ? 360f - angle : angle;
        }
    }
}
