// Stand-in for UnityEngine.Collider2D (Unity engine): a 2D collider known to Physics2D queries by its world-space bounds in x/y.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> s_all = new List<Collider2D>();

        public Vector2 offset = Vector2.zero;

        /// <summary>The world-space box around the collider (flat in z, at the object's depth).</summary>
        public Bounds bounds
        {
            get
            {
                Bounds world = Collider.WorldBounds(transform, LocalBounds());
                Vector3 center = world.center, size = world.size;
                return new Bounds(new Vector3(center.x, center.y, transform.position.z), new Vector3(size.x, size.y, 0f));
            }
        }

        internal virtual Bounds LocalBounds() => new Bounds(offset, Vector3.zero);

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
    }
}
