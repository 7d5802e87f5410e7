// Stand-in for UnityEngine.Bounds (Unity engine): an axis-aligned box kept as a center and extents (half its size).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 center { get; private set; }
        public Vector3 extents { get; private set; }
        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        /// <summary>True if the point is inside or on the box.</summary>
        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        /// <summary>Grows the box to take in the point.</summary>
        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = Vector3.Min(min, point), hi = Vector3.Max(max, point);
            extents = (hi - lo) * 0.5f;
            center = lo + extents;
        }

        /// <summary>
        /// Slab test. distance is along the ray to where it enters the box; it is negative when the
        /// origin is inside the box (the entry lies behind the origin).
        /// </summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            float tNear = float.NegativeInfinity;
            float tFar = float.PositiveInfinity;
            Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                }
                tNear = Math.Max(tNear, t1);
                tFar = Math.Min(tFar, t2);
                if (tNear > tFar || tFar < 0f)
                {
                    distance = 0f;
                    return false;
                }
            }
            distance = float.IsNegativeInfinity(tNear) ? 0f : tNear;
            return true;
        }
    }
}
