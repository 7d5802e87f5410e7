using System;

namespace VelmeLio.Entity
{
    /// <summary>
    /// A float that knows how it is rounded to a whole number and how it is shown.
    /// </summary>
    public struct RoundableFloat
    {
        public enum RoundingMode { Normal, Trunc }
        public enum DefaultFormat { Number, Percentage }

        private float m_value;
        private RoundingMode m_rounding;
        private int m_decimals;
        private DefaultFormat m_format;

        public RoundableFloat(float value, RoundingMode rounding, int decimals, DefaultFormat format)
        {
            m_value = value;
            m_rounding = rounding;
            m_decimals = Math.Max(0, decimals);
            m_format = format;
        }

        public float Value => m_value;

        /// <summary>
        /// Normal rounds halves away from zero (2.5 gives 3); Trunc drops the fraction (2.9 gives 2).
        /// </summary>
        public int Integer => (int)round(1, 0);

        /// <summary>
        /// Works in decimal, which keeps the float's 7 significant digits, so 0.7 truncates to 0.7
        /// rather than 0.6999999.
        /// </summary>
        private decimal round(decimal scale, int decimals)
        {
            decimal v = (decimal)m_value * scale;
            if (m_rounding == RoundingMode.Trunc)
            {
                decimal step = (decimal)Math.Pow(10, decimals);
                return Math.Truncate(v * step) / step;
            }
            return Math.Round(v, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// A number with the set decimals, or a percentage of the value, e.g. 0.3 with 0 decimals
        /// shows as 30 %.
        /// </summary>
        public override string ToString()
        {
            if (m_format == DefaultFormat.Percentage)
            {
                return (round(100, m_decimals) / 100).ToString("P" + m_decimals);
            }
            return round(1, m_decimals).ToString("F" + m_decimals);
        }
    }
}
