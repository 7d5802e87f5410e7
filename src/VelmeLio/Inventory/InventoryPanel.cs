/*
 * Builds one Resource row per loaded resource from a prefab under mainListTransform_, lets the
 * list be shown or hidden, and lets the whole panel be faded out. Each row keeps its count current
 * through its own subscription to InventoryManager, so AddResource here only forwards to the
 * manager. Because expanded_ starts true and Start ends with ToggleList, the list starts
 * collapsed.
 */
using System.Collections.Generic;

using VelmeLio.ExplorationGame;

using UnityEngine;
using UnityEngine.UI;

namespace VelmeLio.Inventory
{
    public class InventoryPanel : MonoBehaviour
    {
        [SerializeField] Transform mainListTransform_;
        [SerializeField] CanvasGroup background_;
        [SerializeField] Button expandButton_;

        bool expanded_ = true;

        Dictionary<ResourceData, Resource> allResources = new Dictionary<ResourceData, Resource>();

        string resourcePrefabString_ = "InventoryPrefabs/prefab_Resource";

        void Start()
        {
            foreach(var data in Game.Instance.Player.InventoryManager.ResourceData)
            {
                GameObject element = Instantiate(Resources.Load(resourcePrefabString_, typeof(GameObject)), mainListTransform_) as GameObject;
                Resource resource = element.GetComponent<Resource>();
                // data_ must be set before Init, which otherwise disables the row.
                resource.data_ = data;
                resource.Init();

                allResources.Add(data, resource);
            }

            ToggleList();
        }

        public void AddResource(ResourceData resource, int amount)
        {
            Game.Instance.Player.InventoryManager.AddResource(resource, amount);
        }

        /// <summary>
        /// Only resources that have a row can be added by id; an unknown id does nothing.
        /// </summary>
        public void AddResource(string resourceId, int amount)
        {
            foreach (KeyValuePair<ResourceData, Resource> data in allResources)
            {
                if (data.Key.Id == resourceId)
                {
                    AddResource(data.Key, amount);
                    break;
                }
            }
        }

        /// <summary>
        /// Updates the resource this instance.
        /// </summary>
        public void UpdateResource(ResourceData resource)
        {
            // Throws if the resource has no row, that is, if it was not in the loaded list when
            // Start ran.
            allResources[resource].Amount = Game.Instance.Player.InventoryManager.GetResource(resource);
        }

        /// <summary>
        /// Toggles the list.
        /// </summary>
        public void ToggleList()
        {
            expanded_ = !expanded_;

            foreach(KeyValuePair<ResourceData, Resource> pair in allResources)
            {
                pair.Value.gameObject.SetActive(expanded_);
            }
        }

        public void SetActive(bool active)
        {
            //currently just sets opacity and non interactable
            background_.alpha = active ? 1 : 0;
            // Raycasts are blocked only while active, so a hidden panel lets clicks pass through
            // to what lies behind it.
            background_.interactable = active;
            background_.blocksRaycasts = active;

        }
    }


}
