/*
 * Serializable pairing of a resource with an amount and a frequency.
 */
using VelmeLio.DataObjects;
using System;

namespace VelmeLio.Inventory
{
	[Serializable]
	public class RewardInfo
	{
		public ResourceData data;
		public int amount;
		public int frequency;
	}
}
