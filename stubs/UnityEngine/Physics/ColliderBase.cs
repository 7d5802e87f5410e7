// Stub-only base of Collider and Collider2D (no Unity counterpart): a collider's box in the world, and the awake colliders,
// in the order they woke, for the physics queries.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class ColliderBase : Behaviour
    {
        internal static readonly List<ColliderBase> s_awake = new List<ColliderBase>();

        /// <summary>The collider's box in its object's local space.</summary>
        internal abstract Bounds LocalBounds();

        /// <summary>The axis-aligned world box around the 8 corners of the local box.</summary>
        internal Bounds WorldBounds()
        {
            Bounds local = LocalBounds();
            Vector3 lo = local.min, hi = local.max;
            Bounds world = new Bounds(transform.TransformPoint(lo), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
            }
            return world;
        }

        protected internal override void OnStubAwake()
        {
            base.OnStubAwake();
            s_awake.Add(this);
        }

        protected internal override void OnStubDestroy()
        {
            s_awake.Remove(this);
            base.OnStubDestroy();
        }
    }
}
