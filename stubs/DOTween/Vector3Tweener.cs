// Stand-in for DOTween's Vector3 tweener core (DOTween): moves a Vector3 (or one axis of it, or Euler angles by the
// shortest way) from its value at the start to the end value, with the default ease.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class Vector3Tweener : Tweener
    {
        private readonly UnityEngine.Object m_target;
        private readonly Func<Vector3> m_getter;
        private readonly Action<Vector3> m_setter;
        private readonly Vector3 m_endValue;
        private readonly float m_duration;
        private readonly int m_axis;
        private readonly bool m_angles;
        private Vector3 m_from;
        private Vector3 m_to;

        /// axis: 0, 1, 2 tween only x, y or z; -1 the whole vector.
        internal Vector3Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue,
            float duration, int axis, bool angles)
        {
            m_target = target;
            m_getter = getter;
            m_setter = setter;
            m_endValue = endValue;
            m_duration = duration;
            m_axis = axis;
            m_angles = angles;
        }

        internal override float CycleDuration => m_duration;

        internal override bool TargetLost => !ReferenceEquals(m_target, null) && m_target == null;

        internal override void Startup()
        {
            m_from = m_getter();
            if (m_relative)
            {
                m_to = m_from + m_endValue;
            }
            else if (m_angles)
            {
                m_to = m_from + new Vector3(Turn(m_from.x, m_endValue.x), Turn(m_from.y, m_endValue.y), Turn(m_from.z, m_endValue.z));
            }
            else
            {
                m_to = m_endValue;
            }
        }

        internal override void Apply(float cycleTime)
        {
            float f = m_duration > 0f ? Ease(Mathf.Clamp01(cycleTime / m_duration)) : 1f;
            Vector3 v = Vector3.LerpUnclamped(m_from, m_to, f);
            if (m_axis >= 0)
            {
                Vector3 current = m_getter();
                if (m_axis == 0)
                {
                    current.x = v.x;
                }
                else if (m_axis == 1)
                {
                    current.y = v.y;
                }
                else
                {
                    current.z = v.z;
                }
                v = current;
            }
            m_setter(v);
        }

        /// The shortest turn from one angle to another, in -180..180 degrees.
        private static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }
    }
}
