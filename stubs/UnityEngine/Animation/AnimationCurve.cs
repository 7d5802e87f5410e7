// Stand-in for UnityEngine.AnimationCurve (Unity engine): keys joined by cubic Hermite segments; clamped outside the keys.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationCurve
    {
        readonly List<Keyframe> m_keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>The keys in time order.</summary>
        public Keyframe[] keys
        {
            get => m_keys.ToArray();
            set
            {
                m_keys.Clear();
                m_keys.AddRange(value ?? new Keyframe[0]);
                m_keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public float Evaluate(float time)
        {
            if (m_keys.Count == 0)
            {
                return 0f;
            }
            if (time <= m_keys[0].time)
            {
                return m_keys[0].value;
            }
            Keyframe last = m_keys[m_keys.Count - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 1;
            while (m_keys[i].time < time)
            {
                i++;
            }
            Keyframe k0 = m_keys[i - 1], k1 = m_keys[i];
            float dt = k1.time - k0.time;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            // Hermite basis: values at both ends, tangents scaled by the segment's length.
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
                + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
