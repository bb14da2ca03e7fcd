/*
 * A modal confirmation dialog that sits on top of an owner UI. Enable stores the texts, makes each
 * interactable Selectable under the owner non-interactable, remembers those controls and the
 * current selection, creates a fresh OnSubmit event and shows the dialog. When a ConfirmPage is
 * pushed, NextPage passes it the texts. When the page is popped, NextPage fires OnSubmit if the
 * user chose submit. OnDisable makes the remembered controls interactable again and restores the
 * selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ConfirmDialog : Dialog
{
	private List<Selectable> disabledSelectableTable;
	private GameObject selected;
	private string messageText;
	private string cancelText;
	private string submitText;
	private bool itIsEnabled;

	public UnityEvent OnSubmit {get; private set;}

	protected override void Awake()
	{
		base.Awake();
		// Awake runs on first activation; if that activation comes from Enable, itIsEnabled is
		// already true and the dialog stays visible. Otherwise it starts hidden.
		if (itIsEnabled == false)
		{
			gameObject.SetActive(false);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (disabledSelectableTable == null) return;
		foreach (Selectable selectable in disabledSelectableTable)
		{
			selectable.interactable = true;
		}

		disabledSelectableTable.Clear();
		EventSystem.current.SetSelectedGameObject(selected);
		itIsEnabled = false;
	}

	public void Enable(UIBehaviour owner, string message_text, string submit_text, string cancel_text = "Cancel")
	{
		messageText = message_text;
		cancelText = cancel_text;
		submitText = submit_text;
		if (disabledSelectableTable == null) disabledSelectableTable = new List<Selectable>();
		foreach(Selectable selectable in owner.GetComponentsInChildren<Selectable>())
		{
			// Read before the control is disabled, which takes the selection away from it.
			if (selectable.gameObject == EventSystem.current.currentSelectedGameObject)
			{
				selected = selectable.gameObject;
			}

			// Only controls that were interactable are recorded, so OnDisable does not turn on
			// controls that were already off.
			if (selectable.interactable)
			{
				selectable.interactable = false;
				disabledSelectableTable.Add(selectable);
			}
		}

		itIsEnabled = true;
		OnSubmit = new UnityEvent();
		gameObject.SetActive(true);
	}

	protected override void NextPage(DialogPage next_page)
	{
		if (next_page == null)
		{
			ConfirmPage page = breadCrumb.Peek() as ConfirmPage;
			if (page != null && page.Submit)
			{
				OnSubmit.Invoke();
				// Listeners are cleared right after the call, so the confirmed action runs once.
				OnSubmit.RemoveAllListeners();
			}
		}
		else
		{
			ConfirmPage page = next_page as ConfirmPage;
			// A page that is not a ConfirmPage is never pushed, because this returns before
			// base.NextPage.
			if (page == null) return;
			page.Initialize(messageText, submitText, cancelText);
		}

		base.NextPage(next_page);
	}
}
