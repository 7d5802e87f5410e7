/*
 * A trigger asset that parses its reward data, if any, when handled, and can place copies of a
 * linked prefab either standalone or as an interactable cell object.
 */
using VelmeLio.Entity;
using VelmeLio.ExplorationGame;
using VelmeLio.ExplorationGame.Scripts;
using VelmeLio.Inventory;

using UnityEngine;

namespace VelmeLio.DataObjects
{
	[CreateAssetMenu(fileName = "LootTrigger", menuName = "VelmeLio/Triggers/LootTriggerData")]
	class LootTriggerData : TriggerData
	{
		public RewardData rewards;
		public GameObject linkedObject;

		protected override void handle(Cell originCell)
		{
			if (rewards != null)
			{
				rewards.ParseReward();
			}
		}

		public GameObject createLinkedObject() {
			if (linkedObject != null) {
				return Instantiate(linkedObject);
			}
			return null;
		}

		public override CellObject GetCellObject(Vector3 worldPosition)
		{
			// Without a linked prefab the trigger has no object in the cell, as the base trigger.
			if (linkedObject == null) {
				return null;
			}
			// The copy is placed at worldPosition with identity rotation, wrapped under the name
			// loot and marked Interactable.
			CellObject cellObject = new CellObject("loot", Instantiate(linkedObject, worldPosition, Quaternion.identity));
			cellObject.SetProperty(CellObject.Property.Interactable);
			return cellObject;
		}
	}
}
