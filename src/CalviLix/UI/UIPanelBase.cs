using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalviLix.UI
{
    /// <summary>
    /// A panel that fills its layout with copies of one element prefab. Declares no Unity
    /// messages, so subclasses (Menu) keep their own Awake, OnEnable and OnDisable.
    /// </summary>
    public class UIPanelBase : MonoBehaviour
    {
        /// <summary>
        /// The parent of the elements; the panel itself when unset.
        /// </summary>
        public GameObject layout;
        public GameObject elementPrefab;

        private readonly List<GameObject> m_elements = new List<GameObject>();

        /// <summary>
        /// Copies the element prefab under the layout, runs init on the copy and returns it.
        /// </summary>
        public GameObject AddElement(Action<GameObject> init)
        {
            Transform parent = layout != null ? layout.transform : transform;
            GameObject element = Instantiate(elementPrefab, parent);
            // The prefab may be an inactive template inside the panel.
            element.SetActive(true);
            m_elements.Add(element);
            init(element);
            return element;
        }

        public void Clear()
        {
            Clear(null);
        }

        /// <summary>
        /// Removes every element this panel added; beforeRemove runs on each one before it goes.
        /// </summary>
        public void Clear(Action<GameObject> beforeRemove)
        {
            GameObject[] elements = m_elements.ToArray();
            m_elements.Clear();
            foreach (GameObject element in elements)
            {
                // Elements may already be gone with their scene.
                if (element == null) continue;
                if (beforeRemove != null) beforeRemove(element);
                element.SetActive(false);
                Destroy(element);
            }
        }
    }
}
