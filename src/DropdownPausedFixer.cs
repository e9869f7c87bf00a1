/*
 * Adds a Select trigger to its object in Awake. When that trigger fires while Time.timeScale is 0,
 * it destroys the child named "Dropdown List" if one exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

internal class DropdownPausedFixer : MonoBehaviour
{
	public DropdownPausedFixer()
	{
	}

	private void Awake()
	{
		EventTrigger eventTrigger = base.gameObject.AddComponent<EventTrigger>();
		EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();
		triggerEvent.AddListener(delegate (BaseEventData eventData)
		{
			this.Fix(eventData);
		});
		EventTrigger.Entry item = new EventTrigger.Entry()
		{
			callback = triggerEvent,
			eventID = EventTriggerType.Select
		};
		// The triggers list is created if it is absent so that the new entry can be added.
		if (eventTrigger.triggers == null)
		{
			eventTrigger.triggers = new List<EventTrigger.Entry>();
		}
		eventTrigger.triggers.Add(item);
	}

	public void Fix(BaseEventData eventData)
	{
		if (Time.timeScale == 0f)
		{
			Transform dropdownList = base.transform.Find("Dropdown List");
			if (dropdownList)
			{
				UnityEngine.Object.Destroy(dropdownList.gameObject);
			}
		}
	}
}
