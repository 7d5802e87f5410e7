// Stand-in for UnityEngine.Physics (Unity engine): ray and line casts against the world boxes of active, enabled 3D colliders.
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = ~0)
        {
            hitInfo = default(RaycastHit);
            float nearest = 0f;
            bool found = false;
            foreach (Collider c in ColliderBase.s_awake.OfType<Collider>().ToArray())
            {
                if (!c || !c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Bounds b = c.bounds;
                // A ray that starts inside a collider does not hit it.
                if (b.IntersectRay(ray, out float distance) && distance >= 0f && distance <= maxDistance && (!found || distance < nearest) && !b.Contains(ray.origin))
                {
                    nearest = distance;
                    found = true;
                    Vector3 point = ray.GetPoint(distance);
                    hitInfo = new RaycastHit
                    {
                        point = point,
                        normal = BoxNormal(b, point, ray.direction),
                        distance = distance,
                        collider = c
                    };
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = ~0) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        /// <summary>True if a collider lies on the line from start to end.</summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = ~0) =>
            Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);

        /// <summary>The outward normal of the box face the point lies on (the face the ray entered for a flat box).</summary>
        internal static Vector3 BoxNormal(Bounds b, Vector3 point, Vector3 rayDirection)
        {
            Vector3 rel = point - b.center, ext = b.extents;
            int axis = 0;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float toFace = ext[i] - Mathf.Abs(rel[i]);
                if (toFace < best)
                {
                    best = toFace;
                    axis = i;
                }
            }
            Vector3 normal = Vector3.zero;
            normal[axis] = rel[axis] > 0f || (rel[axis] == 0f && rayDirection[axis] < 0f) ? 1f : -1f;
            return normal;
        }
    }
}
