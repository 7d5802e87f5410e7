// Stand-in for UnityEngine.Physics2D (Unity engine): point and ray queries against the x/y boxes of active, enabled 2D colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        /// <summary>The collider at the point nearest the viewer (lowest z), or null.</summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = ~0)
        {
            Collider2D found = null;
            float foundZ = 0f;
            foreach (Collider2D c in Live(layerMask))
            {
                Bounds b = c.bounds;
                Vector3 lo = b.min, hi = b.max;
                if (point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && (found == null || b.center.z < foundZ))
                {
                    found = c;
                    foundZ = b.center.z;
                }
            }
            return found;
        }

        /// <summary>Every collider the ray meets within distance, nearest first; those holding the origin come first at distance 0.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity,
            int layerMask = ~0)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Live(layerMask))
            {
                Bounds b = c.bounds;
                if (!Enter(b, origin, dir, out float t) || t > distance)
                {
                    continue;
                }
                Vector2 point = origin + dir * t;
                Vector2 normal = t == 0f ? -dir : (Vector2)Physics.BoxNormal(b, new Vector3(point.x, point.y, b.center.z), dir);
                hits.Add(new RaycastHit2D { point = point, normal = normal, distance = t, collider = c });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static List<Collider2D> Live(int layerMask) => ColliderBase.s_awake.OfType<Collider2D>().Where(c =>
            c && c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();

        /// <summary>Slab test in x/y: t is where the ray enters the box, 0 if it starts inside.</summary>
        static bool Enter(Bounds b, Vector2 o, Vector2 d, out float t)
        {
            float tNear = 0f, tFar = float.PositiveInfinity;
            Vector3 lo = b.min, hi = b.max;
            for (int i = 0; i < 2; i++)
            {
                if (d[i] == 0f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        t = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                tNear = Mathf.Max(tNear, Mathf.Min(t1, t2));
                tFar = Mathf.Min(tFar, Mathf.Max(t1, t2));
            }
            t = tNear;
            return tNear <= tFar;
        }
    }
}
