/*
 * Shows inventory resources in a fixed pool of child slot elements under a layout. Awake gathers
 * and hides the slots, then subscribes to every loaded resource flagged showInInventory and pushes
 * its current amount. Each update either claims a slot through GetElement or releases it when the
 * amount counts as empty. The first Count entries of m_items are kept as the slots in use, so
 * m_items[Count] is the next free slot.
 */
using VelmeLio.UINew;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using CalviLix.Util;

using TMPro;

using VelmeLio.ExplorationGame;




namespace VelmeLio.Inventory
{
    class NewInventoryPanel : MonoBehaviour
    {
        public LayoutGroup layout;
        List<InventoryUIElement> m_items = new List<InventoryUIElement>();
        Dictionary<ResourceData, InventoryUIElement> m_resourceMap = new Dictionary<ResourceData, InventoryUIElement>();

        public int Count { get { return m_resourceMap.Count; } }
        public int FreeSpace { get { return m_items.Count - Count; } }
        void Awake()
        {
            // Without a layout no slots are collected, so FreeSpace is 0 and every resource is
            // reported as having no free space.
            if(layout)
            {
                m_items.AddRange(GetComponentsInChildren<InventoryUIElement>());
                m_items.ForEach(x => x.gameObject.SetActive(false));
            }
            setupCallbacks();
        }

        void setupCallbacks()
        {
            foreach(var data in ResourceData.Loader.Instance.LoadedData)
            {
                var inv = Game.Instance.Player.InventoryManager;
                if (data.showInInventory)
                {
                    // Each subscription captures its own data, so one handler method serves every
                    // resource.
                    inv.OnResourceChange(data, (x) => UpdateResource(data, x));

                    UpdateResource(data, inv.GetResource(data));
                }
            }
        }

        private void UpdateResource(ResourceData data, int amount)
        {
            var element = GetElement(data);
            if(element)
            {
                if(data.isNullAmount(amount))
                {
                    // Releasing moves the slot to the end of m_items and of the layout's children.
                    // Example: slots [A,B,C,D] with A and B used; releasing A gives [B,C,D,A] with
                    // Count 1, so C is the next free slot.
                    m_resourceMap.Remove(data);
                    element.transform.SetSiblingIndex(m_items.Count - 1);
                    m_items.Remove(element);
                    m_items.Add(element);
                    element.gameObject.SetActive(false);
                    
                }
                else
                {
                    element.gameObject.SetActive(true);
                }

                element.Icon = data.icon_;
                element.ValueText = amount.ToString();

                // Slots are reused by different resources, so the tooltip is added once per slot
                // and its text is rewritten on every update.
                var tooltip = element.gameObject.GetComponent<TooltipContainer>();

                if(tooltip == null)
                {
                    tooltip = element.gameObject.AddComponent<TooltipContainer>();
                }
                tooltip.TooltipString = data.Description;
                

            }
            else
            {
                log("No free space in inventory!");
            }
        }

        private void log(string message, ULog.Verbose verbose=ULog.Verbose.Debug)
        {
            ULog.Log(message, verbose, $"{nameof(InventoryPanel)}(new)");
        }

        private InventoryUIElement GetElement(ResourceData data)
        {
            if (m_resourceMap.ContainsKey(data)) { return m_resourceMap[data]; }
            if(FreeSpace > 0)
            {
                var element = GetNextSlot();
                m_resourceMap.Add(data, element);
                return element;
            }
            return null;
        }

        InventoryUIElement GetNextSlot()
        {
            return m_items[Count];
        }
    }
}
