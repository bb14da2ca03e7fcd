/*
 * Each frame it looks for the InControlInputModule on the current EventSystem until one is found,
 * and skips the frame it is found. After that, a submit press starts an adventure game.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;
using Utility.Audio;

public class ControlsPage : DialogPage 
{
	private InControlInputModule inputModule;

	private void Update()
	{
		if (inputModule == null)
		{
			if (UnityEngine.EventSystems.EventSystem.current != null)
			{
				inputModule = UnityEngine.EventSystems.EventSystem.current.GetComponent<InControlInputModule>();
			}
			return;
		}

		if (inputModule.SubmitAction.WasPressed)
		{
			AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
			Object.FindObjectOfType<GameMenu>().StartGame(GameType.Adventure);
		}
	}
}
