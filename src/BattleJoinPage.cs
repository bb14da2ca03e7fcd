/*
 * Drives the battle join screen, which gives each connected device a slot in playerTable and moves
 * on once at least two players have joined and one of them submits. On enable it clears
 * GameManager and all InControl player actions, then Initialize offers every current device to
 * OnDeviceAttached and subscribes to later attachments. OnDeviceAttached first lets an existing
 * slot reclaim the device and otherwise initializes the first empty slot. Join and cancel events
 * toggle the Continue and Back buttons and whether the page ignores cancel. A valid submit
 * registers the joined players and opens the settings page.
 */
using System.Collections;
using UnityEngine;
using Utility.Audio;
using InControl;

public class BattleJoinPage : DialogPage 
{
	public GameObject btnContinue;
	public GameObject btnBack;

	public BattleJoinPlayer [] playerTable;
	public BattleSettingsPage battleSettingsPage;

	protected override void OnEnable()
	{
		base.OnEnable();
		btnBack.SetActive(true);
		btnContinue.SetActive(false);
		IgnoreCancelAction = false;
		GameManager.Instance.Clear();
		InControlSingleton.Instance.ClearAllPlayerActions();
		StartCoroutine(Initialize());
	}

	protected override void OnDisable()
	{
		InputManager.OnDeviceAttached -= OnDeviceAttached;
		foreach (BattleJoinPlayer player in playerTable)
		{
			player.Dispose();
		}
		base.OnDisable();
	}

	private IEnumerator Initialize()
	{
		btnContinue.SetActive(false);
		for (int i = 0; i < InputManager.Devices.Count; i++)
		{
			OnDeviceAttached(InputManager.Devices[i]);
		}

		// With no devices at all, null stands for the keyboard, so one keyboard player can still
		// join.
		if (InputManager.Devices.Count == 0)
		{
			OnDeviceAttached(null);
		}

		InputManager.OnDeviceAttached += OnDeviceAttached;

		yield return null;
	}

	private void OnDeviceAttached(InputDevice input_device)
	{
		// Device types other than UnityInputDevice are ignored; null means the keyboard.
		if (input_device is UnityInputDevice || input_device == null)
		{
			for (int i = 0; i < playerTable.Length; i++)
			{
				// The reclaim pass runs before the empty-slot pass, so a device with the
				// JoystickId of a lost one returns to its old slot instead of taking a new one.
				if (playerTable[i].JoinActionSet != null && playerTable[i].JoinActionSet.AttachDevice(input_device))
				{
					return;
				}
			}

			for (int i = 0; i < playerTable.Length; i++)
			{
				if (playerTable[i].JoinActionSet == null && playerTable[i].Initialize(input_device))
				{
					playerTable[i].onJoined.AddListener(OnPlayerJoined);
					playerTable[i].onCancel.AddListener(OnPlayerCancel);
					return;
				}
			}
		}
	}

	private void OnPlayerJoined(BattleJoinPlayer player)
	{
		btnContinue.SetActive(ItCanContinue());
		btnBack.SetActive(false);
		// While any player is joined, the owning Dialog skips its cancel check for this page, so
		// pressing cancel does not leave the screen.
		IgnoreCancelAction = true;
		player.onSubmit.AddListener(OnSubmit);
		AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
	}

	private void OnPlayerCancel(BattleJoinPlayer player)
	{
		btnContinue.SetActive(ItCanContinue());
		player.onSubmit.RemoveListener(OnSubmit);
		AudioManager.Instance.Play(AudioTrigger.UI_CANCEL);
		// Back and dialog cancel come back only when the last joined player has cancelled.
		if (GetJoinedPlayerCount() == 0)
		{
			btnBack.SetActive(true);
			IgnoreCancelAction = false;
		}
	}

	private void OnSubmit(BattleJoinPlayer player)
	{
		// Continue is active only with two or more joined players, so a submit with zero or one
		// player does nothing.
		if (btnContinue.activeSelf)
		{
			foreach (BattleJoinPlayer joined_player in playerTable)
			{
				if (joined_player.Joined)
				{
					GameManager.Instance.TogglePlayer(joined_player.id);
					InControlSingleton.Instance.AddPlayerActions(joined_player.id, joined_player.JoinActionSet.Device);
				}

				// Every slot is disposed, joined or not, before the page changes.
				joined_player.Dispose();
			}

			NextPage(battleSettingsPage);
		}
	}

	private bool ItCanContinue()
	{
		// For example, two joined players give true and one gives false.
		return GetJoinedPlayerCount() > 1;
	}

	private bool ItCanGoBack()
	{
		return GetJoinedPlayerCount() == 0;
	}

	private int GetJoinedPlayerCount()
	{
		int count = 0;
		foreach (BattleJoinPlayer player in playerTable)
		{
			if (player.Joined)
			{
				count++;
			}
		}

		return count;
	}
}
