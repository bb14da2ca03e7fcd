// Stands in for UnityEngine.EventSystems.EventSystem: the current UI selection. Input comes from the
// module on the same object; pointer raycasts are not modelled.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> systems = new List<EventSystem>();

		// The most recently enabled event system.
		public static EventSystem current
		{
			get { return (systems.Count > 0) ? systems[systems.Count - 1] : null; }
		}

		static EventSystem()
		{
			StandIn.OnReset += () => systems.Clear();
		}

		private GameObject currentSelected;

		public bool sendNavigationEvents = true;

		// True while a selection change is sending its OnDeselect/OnSelect; another change is refused then.
		public bool alreadySelecting { get; private set; }

		public GameObject currentSelectedGameObject
		{
			get { return this.currentSelected; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			systems.Add(this);
		}

		protected override void OnDisable()
		{
			systems.Remove(this);
			base.OnDisable();
		}

		public bool IsPointerOverGameObject()
		{
			return false;
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			this.SetSelectedGameObject(selected, new BaseEventData(this));
		}

		// The event data goes to OnDeselect and OnSelect (a pointer press or a move passes its own).
		internal void SetSelectedGameObject(GameObject selected, BaseEventData eventData)
		{
			if (this.alreadySelecting)
			{
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}

			if (selected == this.currentSelected)
			{
				return;
			}

			this.alreadySelecting = true;
			Execute<IDeselectHandler>(this.currentSelected, handler => handler.OnDeselect(eventData));
			this.currentSelected = selected;
			Execute<ISelectHandler>(this.currentSelected, handler => handler.OnSelect(eventData));
			this.alreadySelecting = false;
		}

		// Calls every enabled component of the object that implements T; an exception in one is
		// logged and the others still run.
		private static void Execute<T>(GameObject target, System.Action<T> call) where T : class
		{
			if (target == null || !target.activeInHierarchy)
			{
				return;
			}

			foreach (Component component in target.components.ToArray())
			{
				Behaviour behaviour = component as Behaviour;
				if (component is T && (behaviour == null || behaviour.enabled))
				{
					try
					{
						call(component as T);
					}
					catch (System.Exception exception)
					{
						Debug.LogError(exception);
					}
				}
			}
		}
	}
}
