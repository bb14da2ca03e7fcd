/*
 * Boots the game into a per-test temporary folder and walks the menus, settings, controls,
 * loadout, pause, end screens, achievements and audio with keyboard input only. Each step checks
 * the selected UI element, the active scene, and what the persistence and audio services hold.
 * Menu runs the boot up to the main menu, and Game continues from there into a run. A second Menu
 * call in the same test reboots on the same folder, which is how saved settings and profiles are
 * checked across a restart. Dispose resets StandIn and deletes the folder together with everything
 * written into it.
 */
using System;
using System.IO;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Utility.Audio;
using Utility.Persistence;
using Utility.Setting;
using Xunit;

// F2-F14: the front end on the host's scenes, driven by keys through the game's own pages and services.
public class FrontEndTests : IDisposable
{
	/// <summary>
	/// Created anew for each test, because xUnit builds one class instance per test; every boot
	/// within a test shares this folder.
	/// </summary>
	private readonly string folder = Directory.CreateTempSubdirectory("fe-").FullName;

	public void Dispose()
	{
		// StandIn is reset before the folder is removed.
		StandIn.Reset();
		Directory.Delete(this.folder, true);
	}

	/// <summary>A key held for a frame, with the Input Manager button it also holds, then released for a frame.</summary>
	private static void Hold(KeyCode key, string button = null, int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			StandIn.Press(key);
			// The named Input Manager button mirrors the key, so code that polls the key and code
			// that polls the button both see the press.
			if (button != null) StandIn.SetButton(button, true);
			StandIn.Step();
			StandIn.Release(key);
			if (button != null) StandIn.SetButton(button, false);
			StandIn.Step();
		}
	}

	/// <summary>
	/// Submit and Cancel press Return or Escape together with the matching button, then run on for
	/// the given seconds so page transitions settle before the next check.
	/// </summary>
	private static void Submit(float then = 0f) { Hold(KeyCode.Return, "Submit"); Run(then); }
	private static void Cancel(float then = 0f) { Hold(KeyCode.Escape, "Cancel"); Run(then); }
	private static void Down(int times = 1) => Hold(KeyCode.DownArrow, null, times);
	private static void Run(float seconds) => BootTests.Run(seconds);
	/// <summary>
	/// This is null when nothing is selected.
	/// </summary>
	private static string Selected => EventSystem.current.currentSelectedGameObject?.name;
	private static string Scene => SceneManager.GetActiveScene().name;
	private static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	/// <summary>A fresh start up to the opened main menu.</summary>
	private void Menu()
	{
		// The menu is open only after all three waits: after boot, after Space, and after Return.
		BootTests.Boot(this.folder);
		Run(6f);
		BootTests.Press(KeyCode.Space);
		Run(2f);
		BootTests.Press(KeyCode.Return);
		Run(1f);
	}

	/// <summary>Adventure: the controls page, the intro skipped, the first loadout item, the run.</summary>
	private void Game()
	{
		this.Menu();
		// Each Submit takes one step in the summary's order; the last one must land in the Game
		// scene.
		Submit(1f);
		Submit(2f);
		Submit(2f);
		Submit(1f);
		Submit(3f);
		Assert.Equal("Game", Scene);
	}

	[Fact]
	public void F2_TheMenuPushesAndPopsPagesAndCancelOnTheRootShowsTheTitle()
	{
		this.Menu();
		// Two steps down from the first entry, then Submit, open the settings page.
		Down(2);
		Submit(1f);
		Assert.True(Find<SettingsPage>().isActiveAndEnabled);
		Assert.Equal("RESOLUTION", Selected);
		// Backspace alone is a keyboard cancel too.
		Hold(KeyCode.Backspace);
		Run(1f);
		Assert.Equal("ADVENTURE", Selected);
		Cancel();
		// Cancel on the root page closes the menu dialog and hands the selection back to
		// PressStart.
		Assert.False(Find<GameMenu>().menuDialog.gameObject.activeSelf);
		Assert.True(GameObject.Find("PressStart").activeSelf);
		Assert.Equal("PressStart", Selected);
		// BootTests collects errors, and the list must stay empty across the whole walk.
		Assert.Empty(BootTests.Errors);
	}

	[Fact]
	public void F3_ScreenAndVolumeSetInSettingsAreSavedOnLeavingAndAppliedAtTheNextStart()
	{
		this.Menu();
		Down(2);
		Submit(1f);
		// The resolution row is stepped left and confirmed, and the next row right and confirmed;
		// the result must be 1600 wide and windowed.
		Hold(KeyCode.LeftArrow);
		Submit();
		Down();
		Hold(KeyCode.RightArrow);
		Submit();
		Assert.Equal(1600, Screen.currentResolution.width);
		Assert.False(Screen.fullScreen);
		Down(2);
		Assert.Equal("Music", Selected);
		// Three steps left must bring the music volume into 0.4 to 0.6; the exact step size is not
		// fixed here.
		Hold(KeyCode.LeftArrow, null, 3);
		float volume = PersistenceManager.Settings.MusicVolume;
		Assert.InRange(volume, 0.4f, 0.6f);
		// Leaving the page is what saves the settings, and the second Menu reboots to check them.
		Cancel();

		this.Menu();
		Assert.Equal(volume, PersistenceManager.Settings.MusicVolume);
		// The channel volume is the linear value mapped onto -80 to 0: 0.5 gives 0.5 * 80 - 80 =
		// -40, compared to three decimals.
		Assert.Equal(volume * 80f - 80f, AudioManager.Instance.GetVolume(AudioChannelID.Music), 3);
	}

	[Fact]
	public void F4_AKeyReboundInTheControlsIsSavedAndDrivesP1sKeyboardActions()
	{
		this.Menu();
		Down(2);
		Submit(1f);
		// Six steps down from the settings' first row reach the controls entry, and one more
		// reaches the BOMB binding.
		Down(6);
		Submit(1f);
		Down();
		Assert.Equal("BOMB", Selected);
		Submit();
		// Two keys at once: the first fills the one slot and the capture ends there.
		StandIn.Press(KeyCode.X);
		StandIn.Press(KeyCode.Z);
		StandIn.Step();
		StandIn.Release(KeyCode.X);
		StandIn.Release(KeyCode.Z);
		StandIn.Step();
		// The double press must not raise errors.
		Assert.Empty(BootTests.Errors);
		Cancel(1f);
		// P1's actions are fetched after leaving the page, and X alone must then press UseBomb.
		InControlSingleton.Instance.GetPlayerActions(Player.ID.P1, out InControlPlayerActions actions);
		StandIn.Press(KeyCode.X);
		StandIn.Step();
		Assert.True(actions.UseBomb.IsPressed);

		this.Menu();
		// After the reboot the bound key comes back from the saved settings.
		Assert.Equal(Key.X, PersistenceManager.Settings.BombKey);
	}

	[Fact]
	public void F5_ClearingTheProfileAndQuittingWaitForTheConfirm()
	{
		this.Menu();
		// An unlocked item gives the profile something to clear.
		PersistenceManager.Profile.UnlockLoadoutItem(ItemType.COLT);
		Down(2);
		Submit(1f);
		Down(7);
		Submit(1.5f);
		// The clear confirm opens with CANCEL selected, and cancelling it returns to CLEAR
		// PROFILE.
		Assert.Equal("CANCEL", Selected);
		Cancel();
		Assert.Equal("CLEAR PROFILE", Selected);
		Submit(1.5f);
		// Up then Submit takes the other choice, which leaves the loadout inventory null.
		Hold(KeyCode.UpArrow);
		Submit();
		Assert.Null(PersistenceManager.Profile.LoadoutInventory);
		Cancel(1f);
		// The quit confirm follows the same pattern: cancel first, then Up and Submit.
		Down(3);
		Submit(1.5f);
		// A confirm opens unanswered: cancelling it does not quit.
		Cancel(1f);
		Assert.False(StandIn.QuitRequested);
		Submit(1.5f);
		Hold(KeyCode.UpArrow);
		Submit();
		Assert.True(StandIn.QuitRequested);

		this.Menu();
		// The cleared profile stays cleared after a reboot.
		Assert.Null(PersistenceManager.Profile.LoadoutInventory);
	}

	[Fact]
	public void F6_TheLoadoutChosenIsSavedAndEquippedWhenTheRunStarts()
	{
		this.Menu();
		Submit(1f);
		Submit(2f);
		Submit(2f);
		// Three Submits from the menu reach the Loadout scene.
		Assert.Equal("Loadout", Scene);
		// Down then Submit picks the second listed item, after which CONTINUE is selected.
		Down();
		Submit(1f);
		Assert.Equal("CONTINUE", Selected);
		Submit(3f);
		Assert.Equal("Game", Scene);
		// The profile is reloaded from disk, so the check is on what was saved and not on the
		// object in memory.
		PersistenceManager.LoadProfile();
		Assert.Equal(new[] { ItemType.LOCKET }, PersistenceManager.Profile.Loadout);
		Assert.Contains(Find<Player>().Data.Passive.ItemTable, item => (ItemType)item.itemType == ItemType.LOCKET);
	}

	[Fact]
	public void F7_AchievementsUnlockIntoTheSavedProfileWithQueuedPopupsAlsoAfterARestart()
	{
		this.Game();
		GameManager.Instance.HandleGameEvent(GameEventType.BOSS_DEFEATED);
		GameManager.Instance.HandleGameEvent(GameEventType.ROOM_DESTRUCTIBLES_CLEARED);
		// Two unlocks arrive at once: the first popup shows immediately, and the second shows only
		// after 6.5 seconds.
		Assert.Equal("Fast and furious", AchievementBase.Popup.nameText.text);
		Run(6.5f);
		Assert.Equal("OCD", AchievementBase.Popup.nameText.text);
		PersistenceManager.LoadProfile();
		Assert.Contains(ItemType.SPURS, PersistenceManager.Profile.LoadoutInventory);
		Assert.Contains(ItemType.BROOM, PersistenceManager.Profile.LoadoutInventory);

		// Restart goes through two Submits into a new run; the GAME_FINISHED unlock and a second
		// loadout slot must then appear in the profile.
		GameManager.Instance.Restart();
		Run(2f);
		Submit(1f);
		Submit(3f);
		GameManager.Instance.HandleGameEvent(GameEventType.GAME_FINISHED);
		Assert.Contains(ItemType.PERFUME_TANK, PersistenceManager.Profile.LoadoutInventory);
		Assert.Equal(2, PersistenceManager.Profile.LoadoutSlotCount);
	}

	[Fact]
	public void F8_ThePlayersPauseKeyPausesThePausePageResumesAndLeavesForTheMenu()
	{
		this.Game();
		IngameUI ui = IngameUI.Instance;
		Hold(KeyCode.Escape);
		Run(1.5f);
		// Pausing stops time and hides the player UI behind the pause dialog; Resume reverses all
		// of it.
		Assert.True(PauseManager.IsPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(ui.pauseDialog.gameObject.activeSelf);
		Assert.False(ui.playerUIContainer.activeSelf);
		Assert.Equal("RESUME", Selected);
		Submit();
		Assert.False(PauseManager.IsPaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(ui.pauseDialog.gameObject.activeSelf);
		Assert.True(ui.playerUIContainer.activeSelf);

		// Escape opens the pause page and a second Cancel closes it again.
		Cancel(1.5f);
		Cancel();
		Assert.False(PauseManager.IsPaused);
		// The page is opened once more, moved three steps down to MAIN MENU, and confirmed with Up
		// then Submit.
		Cancel(1.5f);
		Down(3);
		Assert.Equal("MAIN MENU", Selected);
		Submit(1.5f);
		Hold(KeyCode.UpArrow);
		Submit(2f);
		// Leaving for the menu must not leave the pause flag set.
		Assert.False(PauseManager.IsPaused);
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void F9_IntermissionContinuesAndGameOverRestartsOrLeaves()
	{
		this.Game();
		PersistentUI.Instance.LoadGameScene("IntermissionScreen", false);
		Run(3f);
		Assert.Equal("IntermissionScreen", Scene);
		Submit(1f);
		Assert.Equal("Game", Scene);
		GameManager.Instance.HandleGameEvent(GameEventType.GAME_OVER);
		Run(3f);
		Assert.Equal("GameOverScreen", Scene);
		// Submit on the game-over screen goes to Loadout, and two Submits start the next run.
		Submit(2f);
		Assert.Equal("Loadout", Scene);
		Submit(1f);
		Submit(3f);
		GameManager.Instance.HandleGameEvent(GameEventType.GAME_FINISHED);
		Run(4f);
		Assert.Equal("DemoEndScreen", Scene);
		// The demo-end screen leads back to MainMenu.
		Submit(2f);
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void F10_TheShamansCallRevivesTheDeadPlayerAndTheGameReloads()
	{
		this.Game();
		Player player = Find<Player>();
		// The call is equipped with amount 1; five damage exceeds the player's three health.
		player.Data.EquipItem(ItemManager.Instance.GetItem(ItemType.SHAMAN_CALL) as EquipableItem, 1);
		player.GetDamage(null, 5);
		Assert.False(player.IsAlive);
		Run(6f);
		// The revive offer selects an object named Item(Clone), and Submit accepts it.
		Assert.Equal("Item(Clone)", Selected);
		Submit(4f);
		// The game reloads, so the player is found again rather than reused.
		player = Find<Player>();
		Assert.Equal("Game", Scene);
		Assert.True(player.IsAlive);
		// The revived player has three health.
		Assert.Equal(3, player.Data.HealthProperties.Health.Value);
		Assert.True(ShamanCall.itWasActivated);
	}

	[Fact]
	public void F11_TheHudFollowsGoldAndHealth()
	{
		this.Game();
		PlayerDataUI hud = Find<PlayerDataUI>();
		AdventureData.Instance.Gold.Value += 7;
		// The gold field and health bar change with no step in between, so the HUD follows the
		// values as they are set.
		Assert.Equal("7", hud.goldField.Text);
		Find<Player>().GetDamage(null, 1);
		Assert.Equal(2, hud.healthBar.FilledSlotCount);
	}

	[Fact]
	public void F12_TheUpgradeScreenShowsTheGoldAndContinuesTheGame()
	{
		this.Game();
		AdventureData.Instance.Gold.Value = 12;
		// The upgrade screen is loaded directly, and the gold set before loading must show there.
		SceneManager.LoadScene("UpgradeScreen");
		Run(1f);
		Assert.Equal("12", Find<UpgradeScreenManager>().playerGold.text);
		Assert.Equal("CONTINUE", Selected);
		Submit();
		Assert.Equal("Game", Scene);
	}

	[Fact]
	public void F13_TheLevelsTilesetPicksMusicAndAmbiencePlayedOnTheirOwnChannels()
	{
		// Boots without opening the menu, since only the audio managers are needed.
		BootTests.Boot(this.folder);
		Run(5f);
		// The tileset is set before the music is played, and the ranch tileset must yield the
		// music_ranch and ambience_ranch clips.
		LevelManager.Instance.Tileset = Resources.Load<Tileset>("Tileset/RanchTileset");
		new GameObject().AddComponent<LevelAudioManager>().PlayLevelMusic();
		Run(0.1f);
		AudioSource[] sources = UnityEngine.Object.FindObjectsOfType<AudioSource>();
		// Single also proves that each clip plays on exactly one source.
		AudioSource music = sources.Single(source => source.isPlaying && source.clip.name == "music_ranch");
		AudioSource ambience = sources.Single(source => source.isPlaying && source.clip.name == "ambience_ranch");
		Assert.True(music.loop);
		// Stopping the Music channel must leave the ambience playing, which shows the two are on
		// separate channels.
		AudioManager.Instance.Stop(AudioChannelID.Music);
		Assert.False(music.isPlaying);
		Assert.True(ambience.isPlaying);
	}

	[Fact]
	public void F14_SettingsProfileAndIdSettingsComeBackFromTheirFiles()
	{
		this.Menu();
		PersistenceManager.Settings.SfxVolume = 0.25f;
		PersistenceManager.Settings.MovementKeys = new[] { Key.W, Key.A, Key.S, Key.D };
		PersistenceManager.SaveSettings();
		PersistenceManager.Profile.UnlockLoadoutSlot();
		PersistenceManager.Profile.SetLoadout(new System.Collections.Generic.List<ItemType> { ItemType.SPURS, ItemType.BROOM });
		RangeSetting setting = SettingControl<RangeSetting>("BattleRounds", "3");
		// A maxValue of 9 leaves room above the default 3.
		setting.maxValue = 9;
		StringSetting mode = SettingControl<StringSetting>("BattleMode", "0");
		// The new controls get a short run before they are incremented.
		Run(0.1f);
		// BattleRounds goes from its default 3 to 4, and BattleMode from 0 to 1; both values must
		// read back after the reboot.
		setting.Increment();
		mode.Increment();
		Find<GameMenu>().StartGame(GameType.Adventure);

		this.Menu();
		Assert.Equal(0.25f, PersistenceManager.Settings.SfxVolume);
		Assert.Equal(new[] { Key.W, Key.A, Key.S, Key.D }, PersistenceManager.Settings.MovementKeys);
		Assert.Equal(2, PersistenceManager.Profile.LoadoutSlotCount);
		Assert.Equal(new[] { ItemType.SPURS, ItemType.BROOM }, PersistenceManager.Profile.Loadout);
		Assert.Equal(4, SettingManager.Instance.GetSetting("BattleRounds").GetValueAsInt());
		Assert.Equal(1, SettingManager.Instance.GetSetting("BattleMode").GetValueAsInt());
	}

	/// <summary>A settings control as a scene holds one: a button with a Text child.</summary>
	private static T SettingControl<T>(string id, string default_value) where T : SettingBehaviourBase
	{
		GameObject control = new GameObject(id);
		control.AddComponent<UnityEngine.UI.Button>();
		// The Button and the Text child are in place before the setting component is added, as on
		// a scene object.
		new GameObject("Text").AddComponent<UnityEngine.UI.Text>().transform.SetParent(control.transform);
		T setting = control.AddComponent<T>();
		setting.id = id;
		setting.defaultValue = default_value;
		return setting;
	}
}
