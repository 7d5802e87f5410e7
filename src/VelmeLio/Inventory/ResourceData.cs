/*
 * Editor-creatable asset describing one inventory resource: its icon and tint, whether it is shown
 * in the inventory, whether it is unique, and its optional count bounds. The nested Loader is a
 * lazily created singleton that fills LoadedData with every ResourceData asset under the
 * InventoryData resources path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using VelmeLio.DataObjects;
using Object = UnityEngine.Object;


namespace VelmeLio.Inventory
{
    [CreateAssetMenu(fileName = "ResourceData", menuName = "VelmeLio/Resource Data", order = 1)]
    public class ResourceData : DescriptiveObject
    {
        [Header("Use the same string ID as for the TMP sprite asset")]
        public Sprite icon_;
        public Color iconColor_;
        public int clampMin;
        public bool useClampMax;
        [Header("Properties")]
        public bool showInInventory;
        public bool unique;
        [Header("Clamp the minimum/maximum amounts?")]
        public bool useClampMin = true;
        public int clampMax = -1;


        public class Loader : DataObjectLoader<ResourceData>
        {
            static Loader m_instance;
            public Loader() { }
            public static Loader Instance
            {
                get
                {
                    if (m_instance == null) { m_instance = new Loader(); }
                    return m_instance;
                }
            }

            protected override void LoadAll()
            {
                LoadedData = new List<ResourceData>(Resources.LoadAll<ResourceData>("InventoryData"));
            }
        }

        /// <summary>
        /// Precedence groups this as (useClampMin and amount at or below clampMin) or (unique and
        /// amount 0); with clampMin 0, an amount of 0 counts as empty.
        /// </summary>
        public bool isNullAmount(int amount)
        {
            return useClampMin && amount <= clampMin ||
                   unique && amount == 0;
        }
    }
}
