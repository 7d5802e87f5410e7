/*
 * Asset describing one character attribute: its icon, default rounding, base value, and whether
 * and how fast it progresses. Its nested Loader is a lazily created singleton. On first use it
 * loads every AttributeData asset under Resources Data/Attributes/, so other code can look one up
 * by Id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VelmeLio.DataObjects
{
    [CreateAssetMenu(fileName = "newAttribute", menuName = "VelmeLio/Attribute")]
    public class AttributeData : DescriptiveObject
    {
        public Sprite icon;
        public VelmeLio.Entity.RoundableFloat.RoundingMode defaultRounding = VelmeLio.Entity.RoundableFloat.RoundingMode.Trunc;
        public float baseValue = 10f;
        public bool canProgress = true;
        public float progressionRate = 1f;

        public class Loader:DataObjectLoader<AttributeData>
        {
            static Loader m_inst;
            public static AttributeData.Loader Instance
            {
                get
                {
                    if (m_inst == null)
                        m_inst = new Loader();
                    return m_inst;
                }
            }

            protected override void LoadAll()
            {
                LoadedData = new List<AttributeData>();
                LoadedData.AddRange(Resources.LoadAll<AttributeData>("Data/Attributes/"));
            }
        }
    }
}
