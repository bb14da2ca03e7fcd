/*
 * The base class for pages shown in a Dialog. A page never switches pages itself: NextPage raises
 * OnNextPage, and the owning Dialog handles it, a page to push or null to go back. The back button
 * sends null. On enable, firstSelected is selected once the frame has ended and the EventSystem is
 * not already selecting. Confirm opens the shared ConfirmDialog with a submit callback and raises
 * OnConfirmDialog. OnDisable stops that coroutine and clears the back button and OnNextPage
 * listeners.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Utility.Audio;

public abstract class DialogPage : UIBehaviour
{
	public Button backButton;
	public ConfirmDialog confirmDialog;
	public GameObject firstSelected;
	/// <summary>
	/// Dialog resizes to this size before showing the page whenever it differs from the current
	/// size and resizing is allowed.
	/// </summary>
	public Vector2 preferredDialogSize = new Vector2(904f, 904f);
	public float dialogResizeDuration = 1f;

	public class NextPageEvent : UnityEvent<DialogPage> { }

	public class ConfirmDialogEvent : UnityEvent<ConfirmDialog> { }

	private NextPageEvent onNextPage;

	private ConfirmDialogEvent onConfirmDialog;

	/// <summary>
	/// When true, Dialog.Update does not go back on the cancel action while this page is on top.
	/// </summary>
	public bool IgnoreCancelAction {get; protected set;}

	public NextPageEvent OnNextPage
	{
		get
		{
			if (onNextPage == null)
			{
				onNextPage = new NextPageEvent();
			}

			return onNextPage;
		}
	}

	public ConfirmDialogEvent OnConfirmDialog
	{
		get
		{
			if (onConfirmDialog == null)
			{
				onConfirmDialog = new ConfirmDialogEvent();
			}

			return onConfirmDialog;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		StartCoroutine(SetFirstSelected());
		if (backButton != null)
		{
			backButton.onClick.AddListener(OnBack);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		StopAllCoroutines();
		if (backButton != null)
		{
			backButton.onClick.RemoveAllListeners();
		}

		if (onNextPage != null)
		{
			onNextPage.RemoveAllListeners();
		}
	}

	protected void NextPage(DialogPage next_page)
	{
		// Does nothing if no Dialog is listening.
		if (onNextPage != null)
		{
			onNextPage.Invoke(next_page);
		}
	}

	protected void SetButtonText(Button button, string text)
	{
		// A button without a child Text keeps its label.
		Text button_text = button.GetComponentInChildren<Text>();
		if (button_text == null)
		{
			return;
		}

		button_text.text = text;
	}

	protected void Confirm(UnityAction on_submit_action, string message_text, string submit_text, string cancel_text = "CANCEL")
	{
		confirmDialog.Enable(this, message_text, submit_text, cancel_text);
		confirmDialog.OnSubmit.AddListener(on_submit_action);
		// The dialog holding this page ignores cancel until the confirmation closes.
		OnConfirmDialog.Invoke(confirmDialog);
	}

	private IEnumerator SetFirstSelected()
	{
		yield return new WaitForEndOfFrame(); //NOTE: Must be wait until end of frame 
		// Waits for any selection already in progress to finish before changing it.
		while (EventSystem.current.alreadySelecting)
		{
			yield return null;
		}

		EventSystem.current.SetSelectedGameObject(firstSelected);
	}
	
	private void OnBack()
	{
		NextPage(null);
	}
}
