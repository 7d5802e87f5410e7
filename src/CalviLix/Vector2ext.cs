using UnityEngine;

namespace CalviLix
{
    public static class Vector2ext
    {
        /// <summary>
        /// Hopefully returns the relative direction one should turn in order to face
        /// another vector from a heading. Provides magnitude as well
        /// </summary>
        public static float GetTurnDirection(this Vector2 origin, Vector2 target)
        {
            Vector2 A = origin;
            Vector2 B = target;

            // Equals A.x*B.y - A.y*B.x, the z part of the 2D cross product. For example, (1,0) to
            // (0,1) gives 1, the mirrored target gives -1, and parallel vectors give 0.
            float rightOrLeft = (-A.x * B.y + A.y * B.x) * -1f;
            return rightOrLeft;
        }

        /// <summary>
        /// Returns the relative offset angle between origin and target vectors
        /// </summary>
        public static float AngleOffset(this Vector2 origin, Vector2 target)
        {
            float offsetFrom = GetTurnDirection(origin, target);
            float angleDiff = Vector2.Angle(origin, target); //we'll figure out the sign
            // Mathf.Sign returns 1 for zero, so parallel or opposite vectors get a positive angle.
            return angleDiff * Mathf.Sign(offsetFrom);
        }

        public static float angle360(this Vector2 from, Vector2 to, Vector2 right)
        {
            float angle = Vector2.Angle(from, to);
            // Vector2.Angle is unsigned (0 to 180). Targets more than 90 degrees from right are
            // mapped to 360 minus the angle.
            return (Vector2.Angle(right, to) > 90f) ? 360f - angle : angle;
        }
    }
}
