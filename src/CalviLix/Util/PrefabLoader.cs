using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalviLix.Util
{
    /// <summary>
    /// A class intended to reduce the lag-spike caused by loading the first
    /// instance of a prefab
    /// </summary>
    public class PrefabLoader
    {
        /// <summary>
        /// A HashSet, so adding the same prefab twice preloads it once.
        /// </summary>
        private static HashSet<GameObject> m_preload = new HashSet<GameObject>();

        public static void AddToPreloadList(GameObject prefab)
        {
            m_preload.Add(prefab);
        }

        public static event Action OnPreloadComplete;

        public static void Preload()
        {
            /* 
                 Load all of thwe prefabs in the preload list. Really, we're
                 just forcing a lag for a moment, so to get things subsequent loads 
                 faster- but we make sure to add a frame break so we dont lock
                 the thread indefinitely
            */
            
            List<GameObject> instances = new List<GameObject>();
            foreach(var prefab in m_preload)
            {
                // Each instance stays in the scene. The name marks it as a preload copy.
                var g = MonoBehaviour.Instantiate(prefab);
                g.name = "__" + prefab.name + "__PRELOAD";
                instances.Add(g);
            }
            
            // One second later the copies are deactivated. The completion event then fires once
            // and its subscribers are dropped.
            UnityWait.Wait( ()=>
            {
                foreach (var g in instances)
                {
                    g.SetActive(false);
                }
                
                if (OnPreloadComplete != null) OnPreloadComplete();
                // Cleared so these subscribers are not called again by a later Preload.
                OnPreloadComplete = null;
            }, 1f);

        }

        public static GameObject LoadEffect(string name)
        {
            // The path is relative to a Resources folder. Resources.Load returns null when nothing
            // is found.
            var prefab = Resources.Load("Prefabs/Effects/" + name, typeof(GameObject)) as GameObject;
            return MonoBehaviour.Instantiate(prefab);
        }

        public static GameObject Load(GameObject prefab)
        {
            return MonoBehaviour.Instantiate(prefab);
        }

        /// <summary>
        /// Clears the list and subscribers. Instances already created are not touched.
        /// </summary>
        public static void CleanPreloads()
        {
            m_preload.Clear();
            OnPreloadComplete = null;
        }
    }
}
