/*
 * Base for data assets that gives each one a string Id, falling back to the asset's name when no
 * id was set in the inspector.
 */
using UnityEngine;

namespace VelmeLio.DataObjects
{
    public class ClayScriptableObject : ScriptableObject
    {
        [SerializeField] string m_id = string.Empty;
        public string Id => m_id;

        protected virtual void OnEnable()
        {
            if (m_id == null || m_id == string.Empty)
            {
                m_id = this.name;
            }
        }

    }
}
