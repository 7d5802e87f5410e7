using UnityEngine;

namespace CalviLix.Util
{
    /// <summary>
    /// Exposes ULog settings in the editor, so we can configure the logger
    /// right out of the box.
    /// </summary>
    public class ULogInit : MonoBehaviour
    {
        public string filter;
        private string m_lastFilter;
        public ULog.Verbose[] verboseLevels = new ULog.Verbose[] { ULog.Verbose.Error };

        /// <summary>
        /// Awake pushes both settings, but only the filter is watched afterwards, so later edits to
        /// verboseLevels are not picked up.
        /// </summary>
        void Awake()
        {
            ULog.SetFilter(filter);
            ULog.SetVerbose(verboseLevels);
        }

        void Update()
        {
            // m_lastFilter starts as null, so the first Update sets the filter again.
            if (filter != m_lastFilter)
            {
                m_lastFilter = filter;
                ULog.SetFilter(filter);
            }
        }
    }
}
