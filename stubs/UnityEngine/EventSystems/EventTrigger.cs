// Stands in for UnityEngine.EventSystems.EventTrigger: runs the callbacks of its entries for the
// pointer events it receives.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType
	{
		PointerEnter,
		PointerDown,
		PointerClick
	}

	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerClickHandler
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		/// <summary>
		/// This is a plain field that stays null until assigned, and Execute skips a null list;
		/// Unity's triggers property creates an empty list when read and skips entries whose
		/// callback is null, which throw here.
		/// </summary>
		public List<Entry> triggers;

		private void Execute(EventTriggerType id, BaseEventData eventData)
		{
			if (this.triggers == null)
			{
				return;
			}

			for (int i = 0; i < this.triggers.Count; i++)
			{
				if (this.triggers[i].eventID == id)
				{
					this.triggers[i].callback.Invoke(eventData);
				}
			}
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			this.Execute(EventTriggerType.PointerEnter, eventData);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			this.Execute(EventTriggerType.PointerDown, eventData);
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			this.Execute(EventTriggerType.PointerClick, eventData);
		}
	}
}
