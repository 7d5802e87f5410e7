/*
 * Test components that fill UI bar items with sample values from the inspector through
 * IBarItem.Init. ActionTest sets its name and number labels, then creates testNumOfCosts cost
 * prefabs under its cost layout and calls Init on each one, so every cost entry is filled as soon
 * as it is made. The other classes copy their test sprite and value into their own icon and text
 * components. StatusEffectTest also picks positive or negative colors at random.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace VelmeLio.UINew
{
	public class ActionTest : MonoBehaviour, IBarItem
	{
		[SerializeField]
		private TextMeshProUGUI actionNameText;

		[SerializeField]
		private TextMeshProUGUI actionNumberText;

		[SerializeField]
		private RectTransform costBarLayout;

		[SerializeField]
		private GameObject resourceCostPrefab;

		private string actionName;

		private int actionNumber;

		public string testName;
		public int testNumber;
		public int testNumOfCosts;

		/// <summary>
		/// Each setter stores the value and rewrites its label at once, so assigning through the
		/// property is what updates the display.
		/// </summary>
		public string ActionName { get { return actionName; } set { actionName = value; actionNameText.text = actionName; } }

		public int ActionNumber { get { return actionNumber; } set { actionNumber = value; actionNumberText.text = actionNumber.ToString(); } }

		public void Init()
		{
			ActionName = testName;
			ActionNumber = testNumber;
			CreateActionCosts();
		}

		private void CreateActionCosts()
		{
			for (int i = 0; i < testNumOfCosts; i++)
			{
				GameObject go = Instantiate(resourceCostPrefab);
				// Passing false keeps the prefab's local position, rotation and scale relative to
				// the layout instead of its world placement.
				go.transform.SetParent(costBarLayout, false);
				// The prefab needs an IBarItem component on its root object for this call to reach
				// an Init method.
				go.GetComponent<IBarItem>().Init();
			}
		}


	}

	public class AttributeTest : MonoBehaviour, IBarItem

	{
		[SerializeField]
		private Image attributeIcon;

		[SerializeField]
		private TextMeshProUGUI attributeAmountText;

		public Sprite testIcon;
		public int testValue;

		public void Init()
		{
			attributeIcon.sprite = testIcon;
			attributeAmountText.text = testValue.ToString();
		}
	}

	public class ResourceCostTest : MonoBehaviour, IBarItem
	{
		[SerializeField]
		private Image resourceIcon;

		[SerializeField]
		private TextMeshProUGUI resourceAmountText;

		private int cost;

		public int Cost { get { return cost; } set { cost = value; resourceAmountText.text = cost.ToString(); } }

		public Sprite Icon { set { resourceIcon.sprite = value; } }

		public Sprite testIcon;
		public int testValue;

		public void Init()
		{
			Icon = testIcon;
			Cost = testValue;
		}



	}

	public class ResourceTest : MonoBehaviour, IBarItem
	{
		[SerializeField]
		private Image resourceIcon;

		[SerializeField]
		private TextMeshProUGUI resourceNameText;

		[SerializeField]
		private TextMeshProUGUI resourceAmountText;

		private int amount;

		public int Amount { get { return amount; } set { amount = value; resourceAmountText.text = amount.ToString(); } }

		public Sprite testIcon;
		public string testName;
		public int testValue;

		public void Init()
		{
			resourceIcon.sprite = testIcon;
			resourceNameText.text = testName;
			Amount = testValue;
		}

	}

	public class StatusEffectTest : MonoBehaviour, IBarItem
	{
		[SerializeField]
		private Image statusEffectBackground;

		public Color posBackgroundColor;
		public Color posHighlightColor;
		public Color negBackgroundColor;
		public Color negHighlightColor;

		[SerializeField]
		private Image statusEffectIcon;

		private bool isNegativeEffect = false;

		[SerializeField]
		private TextMeshProUGUI statusEffectDataText;

		public Sprite testIcon;
		public int testValue;

		public void Init()
		{
			statusEffectIcon.sprite = testIcon;
			statusEffectDataText.text = testValue.ToString();

			// About half of all calls set the negative flag. A draw of 0.5 or less leaves the
			// field's earlier value.
			if(Random.Range(0f, 1f) > 0.5)			
				isNegativeEffect = true;

			// The highlight color tints both the icon and the number, and the background color
			// fills the backdrop.
			if(isNegativeEffect)
			{
				statusEffectBackground.color = negBackgroundColor;
				statusEffectIcon.color = negHighlightColor;
				statusEffectDataText.color = negHighlightColor;
			}
			else
			{
				statusEffectBackground.color = posBackgroundColor;
				statusEffectIcon.color = posHighlightColor;
				statusEffectDataText.color = posHighlightColor;
			}
		}
	}
}
