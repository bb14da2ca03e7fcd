/*
 * Adds a runtime callback for one event type as a new trigger entry and returns it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class EventTriggerExtended : EventTrigger
{

	public Entry AddEntry( EventTriggerType event_id, UnityAction<BaseEventData> callback )
	{
		TriggerEvent trigger = new TriggerEvent();
		trigger.AddListener( callback );

		Entry entry = new Entry();
		entry.eventID = event_id;
		entry.callback = trigger;

		// The list may be unset, so create it first.
		if( triggers == null ) 
		{
			triggers = new System.Collections.Generic.List<Entry>();
		}

		triggers.Add( entry );

		return entry;
	}

}
