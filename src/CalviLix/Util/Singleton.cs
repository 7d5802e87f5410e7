/*
 * Gives each component type T one lazily created instance, added to a holder object that persists
 * across scene loads on first access to Instance.
 */
using UnityEngine;

namespace CalviLix.Util
{
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        /// <summary>
        /// Static fields belong to each closed generic type, so every T gets its own instance and
        /// holder.
        /// </summary>
        private static T m_singleton = null;
        private static GameObject m_staticObject = null;
        private static GameObject findOrCreateStaticGameObject()
        {
            var obj = new GameObject("static_holder");
            DontDestroyOnLoad(obj);

            return obj;
        }

        public static T Instance
        {
            get
            {
                if (m_singleton == null)
                {
                    if (m_staticObject == null)
                    {
                        m_staticObject = findOrCreateStaticGameObject();
                    }

                    m_singleton = m_staticObject.AddComponent<T>();
                }

                return m_singleton;
            }
        }

        /// <summary>
        /// Drops the cached instance and destroys this type's holder object.
        /// </summary>
        public virtual void Clear()
        {
            m_singleton = null;
            Destroy(m_staticObject);
        }
    }
}
