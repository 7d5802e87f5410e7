/*
 * Keeps the player's count for each resource, applies per-resource clamping and uniqueness rules
 * when a count changes, and notifies listeners registered per resource. Every change goes through
 * AddResource. It inserts a missing resource at zero and asks getClampedResources for the new
 * total. Only when the total actually changes does it write a combat log line and call that
 * resource's listeners with the new count. ConsumeResource checks the balance first and then
 * reuses AddResource with a negative amount.
 */
using System;
using System.Collections.Generic;


using CalviLix.Util;
using VelmeLio.ExplorationGame;

using UnityEngine;

namespace VelmeLio.Inventory
{
    public class InventoryManager
    {
        
        /// <summary>
        /// Current count per resource; a resource that was never added is absent and reads as 0
        /// through GetResource.
        /// </summary>
        readonly Dictionary<ResourceData, int> resourceAmount_ = new Dictionary<ResourceData, int>();
        string resourceDatastring_ = "InventoryData";

        Dictionary<ResourceData, EventHolder<int>> m_resourceChangeEvents = new Dictionary<ResourceData, EventHolder<int>>();

        public InventoryManager()
        {
            ULog.Log("Created", ULog.Verbose.Debug, "InventoryManager");
        }

        public ResourceData[]       ResourceData { get { return VelmeLio.Inventory.ResourceData.Loader.Instance.LoadedData.ToArray(); } }
        public Dictionary<ResourceData, int> Resources { get { return resourceAmount_; } }

        public bool ConsumeResource(ResourceData res, int amount = 1)
        {
            printResources();
            // A null resource counts as a successful consumption and changes nothing.
            if (res == null) return true;
            if (amount <= 0) return false;
            if (Resources.ContainsKey(res) && Resources[res] >= amount)
            {
                // The subtraction still passes through clamping: with 5 held, consuming 3 leaves
                // 2, but a clampMin above 2 would leave clampMin instead.
                AddResource(res, -amount);
                return true;
            }
            ULog.Log("Not enough resource: " + res.name + " need " + amount,
                     ULog.Verbose.Quiet);
            return false;
        }

        private void printResources()
        {
            //print all resources
            foreach (var res in Resources.Keys)
            {
                ULog.Log(res.Id+": "+Resources[res], ULog.Verbose.Debug);
            }
        }
        /// <summary>
        /// Returns the new total after adding amount, not the size of the change. It reads the
        /// current count with the indexer, so the resource must already be in Resources, which
        /// AddResource ensures. Example: holding 8 with useClampMax and clampMax 10, adding 5 gives
        /// 10.
        /// </summary>
        public int getClampedResources(ResourceData resource, int amount)
        {
            int clampedAmount = 0;
            int currentAmount = Resources[resource];
            if (resource.unique)
            {
                // Unique resources ignore the current count: adding 3 gives 1, and adding -1 gives
                // 0.
                return Math.Max(0,Math.Min(1, amount));
            }
            if (resource.useClampMax && currentAmount + amount > resource.clampMax)
            {
                clampedAmount = resource.clampMax;
            }
            else if (resource.useClampMin && currentAmount + amount < resource.clampMin)
            {
                clampedAmount = resource.clampMin;
            }
            else
            {
                clampedAmount = currentAmount + amount;
            }
            return clampedAmount;
        }
        public void AddResource(ResourceData resource, int amount)
        {
            int newAmount = 0;
            int oldAmount = 0;
            if (Resources.ContainsKey(resource))
            {
                oldAmount = Resources[resource];
                newAmount = getClampedResources(resource, amount);
            }
            else
            {
                Resources.Add(resource, 0);
                newAmount = getClampedResources(resource, amount);

            }
            Resources[resource] = newAmount;
            // A change fully absorbed by clamping produces no log entry and no listener call.
            if(newAmount != oldAmount)
            {
                var diff = Resources[resource] - oldAmount;
                // The diff is measured after clamping, so the log shows what was really gained or
                // lost, as an absolute value labelled by sign.
                CombatLog.Log(new string[] { diff >=0 ? "Gained" : "Lost", "n", Mathf.Abs(diff).ToString(), "v", resource.ShortDesc, "n" });
                InvokeResourceUpdated(resource);
            }

            ULog.Log("Updated resource: " + resource+" "+ oldAmount + " -> "+ newAmount, ULog.Verbose.Debug, "InventoryManager");
        }

        private void InvokeResourceUpdated(ResourceData resource)
        {
            if(m_resourceChangeEvents.ContainsKey(resource)){ m_resourceChangeEvents[resource].Invoke(resourceAmount_[resource]); }
        }

        public int GetResource(ResourceData resource)
        {
            if(Resources.ContainsKey(resource))
            {
                return Resources[resource];
            }
            return 0;
        }

        public int GetResource(string id)
        {
            // Linear search by Id over all loaded resources; the first match wins, and an unknown
            // id returns 0 after a debug log.
            foreach(var r in ResourceData)
            {
                if(r.Id == id)
                {
                    return GetResource(r);
                }
            }
            ULog.Log("Resource "+id+" not found", ULog.Verbose.Debug);
            return 0;
        }

        /// <summary>
        /// Callbacks pile up per resource across every subscriber until RemoveResourceChange
        /// takes them out.
        /// </summary>
        public void OnResourceChange(ResourceData resource, Action<int> callback)
        {
            if(!m_resourceChangeEvents.ContainsKey(resource)) { m_resourceChangeEvents.Add(resource, new EventHolder<int>()); }
            m_resourceChangeEvents[resource].Add(callback);
        }

        /// <summary>
        /// Takes the callback out of every resource it was added to.
        /// </summary>
        public void RemoveResourceChange(Action<int> callback)
        {
            foreach(var e in m_resourceChangeEvents.Values) { e.Remove(callback); }
        }
    }
}
