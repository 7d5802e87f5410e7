/*
 * Adds an EventTrigger at start so that pointer enter asks the shared TooltipToggler to show this
 * object's TooltipString and pointer exit hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace VelmeLio.UINew
{
	public class TooltipContainer : MonoBehaviour
	{
		private void Start()
		{
			myEventTrigger = gameObject.AddComponent<EventTrigger>();

			EventTrigger.Entry entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerEnter;
			// The string is read when the pointer enters, and the call is skipped when Instance is
			// null.
			entry.callback.AddListener((x) => TooltipToggler.Instance?.ShowTooltip(this.TooltipString));
			myEventTrigger.triggers.Add(entry);


			entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.PointerExit;
			entry.callback.AddListener((x) => TooltipToggler.Instance?.HideTooltip());
			myEventTrigger.triggers.Add(entry);
		}

		private EventTrigger myEventTrigger;
		public string TooltipString { get; set; }
	}

}
