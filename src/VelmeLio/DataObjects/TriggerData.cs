/*
 * Base for trigger assets: HandleTrigger runs a subclass's handle for an origin cell. Subclasses
 * may override GetCellObject to supply an object for the cell, which is null by default.
 */
using CalviLix.Util;
using VelmeLio.ExplorationGame;
using VelmeLio.Scripts;
using System;
using UnityEngine;

namespace VelmeLio.DataObjects
{
	/** Trigger Data Object
	 */
	public abstract class TriggerData : ClayScriptableObject
	{
		/// <summary>
		/// Values are numbered explicitly, so reordering the members keeps stored assets meaning
		/// the same.
		/// </summary>
		public enum TriggerType
		{
			Universal = 0,
			Player = 1,
			Interact = 2
		}

		public enum AfterTriggerAction
		{
			None,
			Clear,
			Destroy
		}

		[Tooltip("Type of trigger. Universal affects everyone, use Player for player triggers")]
		public TriggerType type;
		public AfterTriggerAction afterTriggered;

		public static void HandleTrigger(TriggerData t, Cell originCell)
		{
			t.handle(originCell);
		}

		protected abstract void handle(Cell originCell);

		protected override void OnEnable()
		{
			base.OnEnable();
		}

		public virtual CellObject GetCellObject(Vector3 worldPosition)
		{
			return null;
		}
	}
}
