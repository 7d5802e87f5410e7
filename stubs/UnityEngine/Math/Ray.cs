// Stand-in for UnityEngine.Ray (Unity engine): an origin and a normalized direction.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }
}
