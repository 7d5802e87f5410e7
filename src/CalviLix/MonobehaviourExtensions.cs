using UnityEngine;

namespace CalviLix
{
    public static class MonobehaviourExtensions
    {
        /// <summary>
        /// Attempts to find a component of type T on the children of this
        /// object's parent, i.e. its siblings and the object itself.
        /// </summary>
        public static T GetComponentInSibling<T>(this MonoBehaviour monob) where T : Component
        {
            // Scans the parent's children in index order, so the caller itself is also checked.
            // The object must have a parent.
            for (int i = 0; i < monob.transform.parent.childCount; ++i)
            {
                Transform child = monob.transform.parent.GetChild(i);
                var result = child.GetComponent<T>();
                if (result != null) return result;
            }

            return null;
        }
    }
}
