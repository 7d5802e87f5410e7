using System;
using System.Collections.Generic;
using UnityEngine;
using VelmeLio.DataObjects;

namespace VelmeLio.Entity
{
    /// <summary>
    /// A base value described by an AttributeData, changed by modifiers, with optional keyed
    /// children (e.g. one resistance per damage type).
    /// </summary>
    public class Attribute
    {
        [Serializable]
        public class Modifier
        {
            public float multiplier = 1;
            public float addition;

            /// <summary>
            /// For the data loader: a modifier whose data leaves the multiplier out keeps 1.
            /// </summary>
            public Modifier()
            {
            }

            public Modifier(float multiplier, float addition)
            {
                this.multiplier = multiplier;
                this.addition = addition;
            }
        }

        private AttributeData m_data;
        private float m_baseValue;
        private RoundableFloat.RoundingMode m_rounding;
        private int m_decimals;
        private RoundableFloat.DefaultFormat m_format;
        private readonly List<Modifier> m_modifiers = new List<Modifier>();
        private readonly SortedDictionary<int, Attribute> m_children = new SortedDictionary<int, Attribute>();
        private RoundableFloat m_value;

        public event Action<Attribute> OnDataChanged;

        public Attribute(AttributeData data, float value, RoundableFloat.RoundingMode rounding, int decimals, RoundableFloat.DefaultFormat format)
        {
            m_data = data;
            m_baseValue = value;
            m_rounding = rounding;
            m_decimals = decimals;
            m_format = format;
            recompute();
        }

        /// <summary>
        /// Base value and rounding from the data, shown as a whole number.
        /// </summary>
        public Attribute(AttributeData data)
            : this(data, data.baseValue, data.defaultRounding, 0, RoundableFloat.DefaultFormat.Number)
        {
        }

        public string Name => m_data.ShortDesc;
        public string Description => m_data.Description;
        public Sprite Icon => m_data.icon;

        /// <summary>
        /// The base value times every multiplier, plus every addition: base 10 with (1.5, 0) and
        /// (1, -2) gives 13.
        /// </summary>
        public RoundableFloat Value => m_value;

        public IEnumerable<Attribute> Children => m_children.Values;

        /// <summary>
        /// Adds the modifier if it is not held yet; a held one may have been changed in place, so
        /// the value is worked out again either way.
        /// </summary>
        public void UpdateModifier(Modifier modifier)
        {
            if (!m_modifiers.Contains(modifier))
            {
                m_modifiers.Add(modifier);
            }
            changed();
        }

        public void RemoveModifier(Modifier modifier)
        {
            if (m_modifiers.Remove(modifier))
            {
                changed();
            }
        }

        /// <summary>
        /// Replaces any child already under the key.
        /// </summary>
        public Attribute AddChild(int key, Attribute child)
        {
            m_children[key] = child;
            changed();
            return child;
        }

        public Attribute GetChild(int key)
        {
            m_children.TryGetValue(key, out Attribute child);
            return child;
        }

        private void recompute()
        {
            float multiplier = 1;
            float addition = 0;
            foreach (var m in m_modifiers)
            {
                multiplier *= m.multiplier;
                addition += m.addition;
            }
            m_value = new RoundableFloat(m_baseValue * multiplier + addition, m_rounding, m_decimals, m_format);
        }

        private void changed()
        {
            recompute();
            OnDataChanged?.Invoke(this);
        }
    }
}
