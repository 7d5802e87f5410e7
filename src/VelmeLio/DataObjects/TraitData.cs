using static VelmeLio.Entity.Attribute;
using System;
using UnityEngine;

namespace VelmeLio.DataObjects
{
	/**
	 * Trait Container Data Object
	 * Contains instance based information relevance for characters
	 */
	[CreateAssetMenu(fileName = "newTrait", menuName = "VelmeLio/Trait")]
	public class TraitData : DescriptiveObject
	{
		[Serializable]
		public class AttributeModifier
		{
			public AttributeData attribute;
			public Modifier modifier;
		}

		
		public Sprite icon;
		public AttributeModifier[] attributeModifiers;
		public AbilityData[] grantedAbility;

		public bool isNegativeTrait
		{
			get
			{
				// Each granted ability adds 5. An addition is rounded half up, and a multiplier
				// adds (m-1)*10 rounded, so 0.8 gives -2.
				int total = 0;
				if(grantedAbility != null)
				{
					total += grantedAbility.Length * 5;
				}

				// This throws if attributeModifiers is null.
				foreach(AttributeModifier attrMod in attributeModifiers)
				{
					total += Mathf.FloorToInt(attrMod.modifier.addition + 0.5f);
					total += Mathf.RoundToInt((attrMod.modifier.multiplier - 1) * 10);
				}
				return total < 0;
			}
		}


		protected override void OnEnable()
		{
			base.OnEnable();
		}
	}
}
