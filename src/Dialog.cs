/*
 * A dialog made of stacked pages. breadCrumb holds the pages, and the top page is the one shown.
 * NextPage with a page pushes it; with null it pops back to the page below, or closes the dialog
 * and raises OnDialogClosed when the stack empties. Each switch hides the current page and unhooks
 * its events. A coroutine then resizes the dialog if needed, hooks the new page's events and shows
 * it, and NextPage calls that arrive meanwhile are dropped. In Update the cancel action goes back
 * unless the top page ignores cancel or a confirm dialog is open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using InControl;
using Utility.Audio;

public class Dialog : UIBehaviour, ICancelHandler, ISelectHandler
{
	public bool setInitialPage = true;
	public bool itAllowsResize = true;
	public DialogPage initialPage;

	private UnityEvent onDialogClosed;
	protected Stack<DialogPage> breadCrumb;
	private RectTransform rectTransform;

	private InControlInputModule inputModule;
	private bool itHasConfirmDialog;
	private bool itIsTransitioningToNextPage;

	public UnityEvent OnDialogClosed
	{
		get
		{
			if (onDialogClosed == null) onDialogClosed = new UnityEvent();
			return onDialogClosed;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		itIsTransitioningToNextPage = false;

		if (breadCrumb == null) breadCrumb = new Stack<DialogPage>();
		if (rectTransform == null) rectTransform = GetComponent<RectTransform>();

		if (setInitialPage)
		{
			NextPage(initialPage);
		}

		itHasConfirmDialog = false;
		inputModule = EventSystem.current.GetComponent<InControlInputModule>();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (EventSystem.current != null)
		{
			EventSystem.current.SetSelectedGameObject(null);
		}

		// Every page is popped and hidden, so the next enable starts with an empty stack.
		if (breadCrumb == null) return;
		while (breadCrumb.Count > 0)
		{
			DialogPage page = breadCrumb.Pop();
			if (page != null)
			{
				page.gameObject.SetActive(false);
			}
		}

		breadCrumb.Clear();
	}

	public void Update()
	{
		// While a confirm dialog is open, cancel belongs to it, so this dialog does not go back.
		if (itHasConfirmDialog || inputModule == null) return;
		if (inputModule.CancelAction.WasPressed && breadCrumb.Peek().IgnoreCancelAction == false)
		{
			NextPage(null);
		}
	}

	public void Enable(DialogPage initial_page, params DialogPage [] bread_crumb)
	{
		if (rectTransform == null) rectTransform = GetComponent<RectTransform>();
		Enable(initial_page, rectTransform.sizeDelta, bread_crumb);
	}

	public void Enable(DialogPage initial_page, Vector2 size, params DialogPage [] bread_crumb)
	{
		setInitialPage = true;
		initialPage = initial_page;
		if (rectTransform == null) rectTransform = GetComponent<RectTransform>();
		rectTransform.sizeDelta = size;
		// Pages are pushed in array order, below the initial page that OnEnable pushes later. For
		// example, Enable(p, a, b) gives a stack of a, b, p, and going back from p shows b.
		if (bread_crumb != null)
		{
			if (breadCrumb == null) breadCrumb = new Stack<DialogPage>();
			foreach (DialogPage page in bread_crumb)
			{
				breadCrumb.Push(page);
			}
		}
		
		gameObject.SetActive(true);
	}

	protected virtual void NextPage(DialogPage next_page)
	{
		if (itIsTransitioningToNextPage) return;
		EventSystem.current.SetSelectedGameObject(null);
		if (breadCrumb.Count > 0)
		{
			DialogPage current_page = breadCrumb.Peek();
			current_page.OnNextPage.RemoveListener(NextPage);
			current_page.OnConfirmDialog.RemoveListener(OnConfirmDialog);
			current_page.gameObject.SetActive(false);
		}

		if (next_page == null)
		{
			// Null means go back: the current page is removed.
			breadCrumb.Pop();
			if (breadCrumb.Count == 0)
			{
				gameObject.SetActive(false);
				if (onDialogClosed != null)
				{
					onDialogClosed.Invoke();
				}

				return;
			}

			next_page = breadCrumb.Peek();
		}
		else
		{
			breadCrumb.Push(next_page);
		}

		StartCoroutine(NextPageRoutine(next_page));
	}

	private void OnConfirmDialog(ConfirmDialog confirm_dialog)
	{
		confirm_dialog.OnDialogClosed.AddListener(OnConfirmDialogClosed);
		itHasConfirmDialog = true;
	}

	private void OnConfirmDialogClosed()
	{
		itHasConfirmDialog = false;
	}

	public void OnCancel(BaseEventData eventData)
	{
		NextPage(null);
	}

	public void OnSelect(BaseEventData eventData)
	{
		Debug.Log("Select");
	}

	private IEnumerator NextPageRoutine(DialogPage next_page)
	{
		// Set before the resize yields, so NextPage calls during the resize are ignored.
		itIsTransitioningToNextPage = true;
		if (itAllowsResize && next_page.preferredDialogSize != rectTransform.sizeDelta)
		{
			yield return Resize(next_page.preferredDialogSize, next_page.dialogResizeDuration);
		}

		next_page.OnNextPage.AddListener(NextPage);
		next_page.OnConfirmDialog.AddListener(OnConfirmDialog);
		next_page.gameObject.SetActive(true);
		itIsTransitioningToNextPage = false;
	}

	private IEnumerator Resize(Vector2 target_size, float maximum_duration = 1f, int pixels_per_second = 256)
	{
		Vector2 from = rectTransform.sizeDelta;
		Vector2 to = target_size;

		// Duration is the larger side change divided by pixels_per_second, capped at
		// maximum_duration. For example, a width change from 904 to 392 gives 512 / 256 = 2 s,
		// which the default cap cuts to 1 s.
		float duration = Mathf.Min(maximum_duration, Mathf.Max(Mathf.Abs(to.x - from.x), Mathf.Abs(to.y - from.y)) / pixels_per_second);
		
		//NOTE: Time.time doesn't change when timeScale is zero, so use the real time instead.
		float last_frame_time = Time.realtimeSinceStartup;
		float time = 0f;
		while (time < duration)
		{
			yield return null;
			// The last step can run past duration; Vector2.Lerp clamps its t to the 0 to 1 range.
			time += Time.realtimeSinceStartup - last_frame_time;
			last_frame_time = Time.realtimeSinceStartup;

			rectTransform.sizeDelta = Vector2.Lerp(from, to, Easing.EaseInOut(time / duration));
		}
	}
}
