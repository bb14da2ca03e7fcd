/*
 * Ends the demo. Awake stops the music and plays sounds, and after two seconds EndDemo fetches the
 * input module that Update needs before a submit press can end the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Utility.Audio;

public class DemoEndScreen : MonoBehaviour
{
	InControl.InControlInputModule inputModule;

	private void Awake()
	{
		AudioManager.Instance.Stop(AudioChannelID.Music);
		AudioManager.Instance.Play(AudioTrigger.MISC_WHISTLE);

		StartCoroutine(EndDemo());

	}

	private void Update()
	{
		// Presses during the first two seconds are ignored because inputModule is still null.
		if (inputModule != null && inputModule.SubmitAction.WasPressed)
		{
			GameManager.Instance.End();

			AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
		}
	}

	private IEnumerator EndDemo()
	{
		AudioManager.Instance.Play(AudioTrigger.MISC_EAGLE);
		yield return new WaitForSeconds(2.0f);

		inputModule = EventSystem.current.GetComponent<InControl.InControlInputModule>();
	}
}
