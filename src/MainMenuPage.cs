/*
 * The main menu page. Its four buttons are hooked up on enable and unhooked on disable. Adventure
 * goes to controlsPage first while the settings still hold the default keys, and otherwise starts
 * the game directly. Battle and Settings push their pages. Quit asks for confirmation before
 * calling Application.Quit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Utility.Audio;
using Utility.Persistence;

public class MainMenuPage : DialogPage 
{
	public Button btnAdventure;
	public Button btnBattle;
	public Button btnSettings;
	public Button btnQuit;

	public DialogPage settingsPage;
	public DialogPage battleSettingsPage;
	public DialogPage controlsPage;

	protected override void OnEnable()
	{
		// Set before base.OnEnable starts the selection coroutine that reads it; a value set in
		// the inspector is kept.
		if (firstSelected == null)
		{
			firstSelected = btnAdventure.gameObject;
		}
		base.OnEnable();
		btnAdventure.onClick.AddListener(OnAdventure);
		btnBattle.onClick.AddListener(OnBattle);
		btnSettings.onClick.AddListener(OnSettings);
		btnQuit.onClick.AddListener(OnQuit);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		btnAdventure.onClick.RemoveListener(OnAdventure);
		btnBattle.onClick.RemoveListener(OnBattle);
		btnSettings.onClick.RemoveListener(OnSettings);
		btnQuit.onClick.RemoveListener(OnQuit);
	}

	private void OnAdventure()
	{
		AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
		
		// With default keys still in place, the controls page is shown first, and its submit
		// starts the game.
		if (PersistenceManager.Settings.HasDefaultKeys)
		{
			NextPage(controlsPage);
			return;
		}

		Object.FindObjectOfType<GameMenu>().StartGame(GameType.Adventure);
	}

	private void OnBattle()
	{
		AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
		NextPage(battleSettingsPage);
	}

	private void OnSettings()
	{
		AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
		NextPage(settingsPage);
	}

	private void OnQuit()
	{
		Confirm(OnQuitConfirmed, "Quit the game?", "QUIT", "CANCEL");
	}

	private void OnQuitConfirmed()
	{
		Application.Quit();
	}
}
