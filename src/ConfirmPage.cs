/*
 * The page shown inside ConfirmDialog. It displays the message and two buttons, records the chosen
 * button in Submit, then asks to go back with NextPage(null). ConfirmDialog reads Submit while
 * popping this page.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPage : DialogPage
{
	public Text message;
	public Button btnCancel;
	public Button btnSubmit;

	public bool Submit {get; private set;}

	protected override void OnEnable()
	{
		base.OnEnable();
		// A page that opens starts unanswered.
		Submit = false;
		btnCancel.onClick.AddListener(OnCancel);
		btnSubmit.onClick.AddListener(OnSubmit);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		btnCancel.onClick.RemoveListener(OnCancel);
		btnSubmit.onClick.RemoveListener(OnSubmit);
	}

	public void Initialize(string message_text, string submit_text, string cancel_text = "Cancel")
	{
		message.text = message_text;
		SetButtonText(btnCancel, cancel_text);
		SetButtonText(btnSubmit, submit_text);
	}

	private void OnCancel()
	{
		Submit = false;
		NextPage(null);
	}

	private void OnSubmit()
	{
		Submit = true;
		NextPage(null);
	}
}
