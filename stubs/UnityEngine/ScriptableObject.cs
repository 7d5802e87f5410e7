// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data object; Awake and OnEnable run when it is created or loaded.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal bool m_enableCalled;

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("CreateInstance: '" + type + "' is not a ScriptableObject type that can be created.");
                return null;
            }
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Lifecycle.AwakeScriptable(so);
            return so;
        }
    }
}
