/*
 * Holds an integer bit mask with test, set and clear operations.
 */
using System;
namespace CalviLix.Util
{
    public class Flags
    {
        int m_value;
        public Flags()
        {
        }

        public Flags(int value)
        {
            m_value = value;
        }

        public int Value { get { return m_value; } }
        public void SetValue(int v) { m_value = v; }
        /// <summary>
        /// True only when every bit of flag is set, so a flag of 0 always passes.
        /// </summary>
        public bool Has(int flag) { return (m_value & flag) == flag; }
        public void Add(int flag) { m_value |= flag; }
        public void Remove(int flag) { m_value &= ~flag; }
    }
}
