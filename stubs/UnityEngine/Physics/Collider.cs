// Stand-in for UnityEngine.Collider (Unity engine): a 3D collider known to Physics queries by its world-space bounds.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal static readonly List<Collider> s_all = new List<Collider>();

        public bool enabled = true;

        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds => WorldBounds(transform, LocalBounds());

        /// <summary>The collider's box in its object's local space.</summary>
        internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.zero);

        protected internal override void OnStubAwake()
        {
            base.OnStubAwake();
            if (!s_all.Contains(this))
            {
                s_all.Add(this);
            }
        }

        protected internal override void OnStubDestroy()
        {
            s_all.Remove(this);
            base.OnStubDestroy();
        }

        /// <summary>The axis-aligned world box around the 8 corners of a local box.</summary>
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            Vector3 lo = local.min, hi = local.max;
            Bounds world = new Bounds(t.TransformPoint(lo), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                world.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
            }
            return world;
        }
    }
}
