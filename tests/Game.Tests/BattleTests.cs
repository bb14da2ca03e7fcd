/*
 * Each test plays a battle as a user would. Join fills two player slots from key presses and a
 * pad's Action1 press, and Battle walks the settings page with arrow keys. Started waits for the
 * Battle scene and its countdown and returns the game's BattleManager. Until and Keys pace every
 * step, so each check after an input follows at least one StandIn.Step. Most tests end by
 * asserting that BootTests.Errors stayed empty.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// B1-B6: battles joined on the keyboard and a stand-in pad through the menu, on the shipped arena.
public class BattleTests
{
	/// <summary>
	/// The condition is tested before each step, so a condition that already holds costs no step.
	/// Each step counts as 1/60 s, so the default 10 s allows 600 steps before the assertion fails
	/// with BootTests.Errors in its message.
	/// </summary>
	private static void Until(Func<bool> condition, float seconds = 10f)
	{
		for (float time = 0f; !condition(); time += 1f / 60f)
		{
			Assert.True(time < seconds, "timed out: " + string.Join("\n", BootTests.Errors));
			StandIn.Step();
		}
	}

	/// <summary>
	/// Each key gets half a second of running before the next one is pressed.
	/// </summary>
	private static void Keys(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
		{
			BootTests.Press(key);
			BootTests.Run(0.5f);
		}
	}

	/// <summary>The main menu; the keyboard (P1) and a pad (P2) join and go on to the settings page.</summary>
	private static void Join()
	{
		BootTests.Boot();
		// A fixed seed makes every random choice the game makes repeat from run to run.
		UnityEngine.Random.InitState(1);
		SceneManager.LoadScene("MainMenu");
		BootTests.Run(1f);
		Keys(KeyCode.Return, KeyCode.DownArrow, KeyCode.Space);
		// Plugged in once the join page has given the keyboard the first slot.
		BootTests.Run(1.5f);
		UnityInputDevice pad = new UnityInputDevice(1);
		InputManager.AttachDevice(pad);
		Keys(KeyCode.Space);
		// Action1 is held for exactly one step and then released, so the pad sends a single press.
		pad.SetControl(InputControlType.Action1, true);
		StandIn.Step();
		pad.SetControl(InputControlType.Action1, false);
		BootTests.Run(0.5f);
		Keys(KeyCode.Space);
	}

	/// <summary>Joins, sets MODE (0 DeathMatch, 1 LastManStanding) and the count, picks the arena, continues into the battle.</summary>
	private static BattleManager Battle(int mode, int count)
	{
		Join();
		List<KeyCode> keys = new List<KeyCode>();
		for (int i = 0; i < mode; i++) keys.Add(KeyCode.RightArrow);
		keys.AddRange(new[] { KeyCode.Space, KeyCode.DownArrow });
		// This loop adds 3 - count LeftArrows: count 2 gives one and count 3 gives none.
		for (int i = 3; i > count; i--) keys.Add(KeyCode.LeftArrow);
		keys.AddRange(new[] { KeyCode.Space, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Space, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Space });
		Keys(keys.ToArray());
		return Started();
	}

	private static BattleManager Started()
	{
		// Both players must exist before the countdown is read below.
		Until(() => SceneManager.GetActiveScene().name == "Battle" && UnityEngine.Object.FindObjectsOfType<Player>().Length == 2);
		// The battle scene counts down by itself; the room starts at START.
		Text countdown = IngameUI.Instance.countdown.GetComponent<Text>();
		// Until returns without a further step once the scene is ready, so the first digit of the
		// countdown is still visible here.
		Assert.Equal("3", countdown.text);
		Until(() => countdown.text == "START");
		// The cast throws if the game chose a manager that is not a BattleManager.
		return (BattleManager)GameManager.Instance.GameTypeManager;
	}

	[Fact]
	public void B1_TwoJoinedPlayersStartABattleWithTheChosenSettings()
	{
		BattleManager manager = Battle(1, 2);
		// Mode 1 must produce the LastManStanding subtype of BattleManager.
		Assert.IsType<LastManStandingManager>(manager);
		Assert.Equal(2, manager.Settings.count);
		Assert.Equal("ARENA", manager.Settings.levelInfo.chapterTitle);
		Assert.Equal(new[] { Player.ID.P1, Player.ID.P2 }, GameManager.Instance.PlayerTable);
		Assert.IsType<UnityInputDevice>(InControlSingleton.Instance.PlayerActionsTable[Player.ID.P2].Device);
		Assert.Empty(BootTests.Errors);
	}

	[Fact]
	public void B2_TheArenaSpawnsThePlayersOnItsSpawnPointsWithTheirStartingStats()
	{
		Battle(0, 3);
		Room room = LevelManager.Instance.CurrentRoom;
		foreach (Player player in UnityEngine.Object.FindObjectsOfType<Player>())
		{
			// (int)player.Id - 1 puts P1 on spawn point 0 and P2 on spawn point 1, given P1's ID
			// value is 1.
			Assert.Equal(room.PlayerSpawnPointTable[(int)player.Id - 1], player.Tile);
			Assert.Equal(1, (int)player.Data.HealthProperties.Health);
			Assert.Equal(ItemType.BOMB, (ItemType)player.Data.Bomb.Item.itemType);
			Assert.True(player.Data.Passive.ItHoldsItem(ItemType.ARMOR) && player.Data.Passive.ItHoldsItem(ItemType.JETPACK));
		}
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<PickupInstantiator>());
		BootTests.Run(2f);
		// One pad per player but the first is filled.
		Assert.NotNull(Assert.Single(UnityEngine.Object.FindObjectsOfType<PickupSpawnTile>(), pad => pad.pickup != null).pickup.item);
		Assert.Empty(BootTests.Errors);
	}

	private static Player Get(Player.ID id)
	{
		return LevelManager.Instance.GetPlayer(id);
	}

	[Fact]
	public void B3_InDeathmatchAKillScoresAndTheFirstToTheTargetWins()
	{
		Battle(0, 2);
		Player p1 = Get(Player.ID.P1), p2 = Get(Player.ID.P2);
		// With a target of 2, the first hit must leave P2 alive yet already score for P1, and the
		// second hit must end the match.
		p2.GetDamage(p1, 1);
		Assert.True(p2.IsAlive);
		Assert.Equal(1, (int)p1.Data.Score);
		p2.GetDamage(p1, 1);
		Assert.False(p2.IsAlive);
		UIBattle ui = (UIBattle)IngameUI.Instance;
		// Two dialogs follow in order: the score dialog, then the last-man-standing dialog
		// coloured for the winner. Each is continued with Space before the game returns to the
		// menu.
		Until(() => ui.battleScore.buttonContinue.gameObject.activeSelf);
		Keys(KeyCode.Space);
		Until(() => ui.lastManStanding.btnContinue.gameObject.activeSelf);
		Assert.Equal(PlayerDataAsset.Instance.GetPlayerColor(Player.ID.P1), ui.lastManStanding.background.color);
		Keys(KeyCode.Space);
		Until(() => SceneManager.GetActiveScene().name == "MainMenu");
		Assert.Empty(BootTests.Errors);
	}

	[Fact]
	public void B3_TheScoreDialogOffersContinueOnlyOnceEveryRowHasItsStars()
	{
		Battle(0, 2);
		// P2 scores, so P1's row, listed first, has no star to award.
		Player p1 = Get(Player.ID.P1), p2 = Get(Player.ID.P2);
		p1.GetDamage(p2, 1);
		p1.GetDamage(p2, 1);
		UIBattle ui = (UIBattle)IngameUI.Instance;
		Until(() => ui.battleScore.buttonContinue.gameObject.activeSelf);
		// A row still awarding stars when Continue appears would fail this, so Continue must wait
		// for every row.
		Assert.DoesNotContain(ui.battleScore.GetComponentsInChildren<UIBattlePlayerScore>(), row => row.IsAwardingStars);
	}

	/// <summary>P1 kills P2, is shown as the last man standing, and the round's score dialog is continued.</summary>
	private static void WinRound()
	{
		// In LastManStanding one hit is enough to kill P2 and end the round.
		Get(Player.ID.P2).GetDamage(Get(Player.ID.P1), 1);
		UIBattle ui = (UIBattle)IngameUI.Instance;
		Until(() => ui.battleScore.buttonContinue.gameObject.activeSelf);
		Assert.Equal(PlayerDataAsset.Instance.GetPlayerColor(Player.ID.P1), ui.lastManStanding.background.color);
		Keys(KeyCode.Space);
	}

	[Fact]
	public void B4_InLastManStandingTheLastAliveWinsTheRoundAndRoundsGoOnToTheTarget()
	{
		Battle(1, 2);
		UIBattle ui = (UIBattle)IngameUI.Instance;
		// Entry 1 is taken as P2's panel, which must start with one filled health slot.
		Assert.Equal(1, ui.playerUIContainer.GetComponentsInChildren<UIBattlePlayerData>()[1].healthBar.FilledSlotCount);
		WinRound();
		// The next round counts as loaded once a new IngameUI exists and P2 is alive again.
		Until(() => IngameUI.Instance != ui && Get(Player.ID.P2) != null && Get(Player.ID.P2).IsAlive);
		// Unity's == reports a destroyed object as null, so this proves the first round's UI was
		// destroyed.
		Assert.True(ui == null);
		// The new round has its own countdown, which must again run from 3 to START.
		Started();
		WinRound();
		ui = (UIBattle)IngameUI.Instance;
		Until(() => ui.lastManStanding.btnContinue.gameObject.activeSelf);
		Keys(KeyCode.Space);
		Until(() => SceneManager.GetActiveScene().name == "MainMenu");
		Assert.Empty(BootTests.Errors);
	}

	[Fact]
	public void B5_MostWantedKeepsTheKillListsAndASuicideRemovesTheLastKill()
	{
		// The settings page offers no most wanted: the Battle scene started on its own plays it.
		BootTests.Fresh();
		SceneManager.LoadScene("Battle");
		BattleManager manager = Started();
		// The list is read once through reflection. The later counts hold only if the manager
		// keeps updating this same list for P1 across rounds.
		List<Player.ID> kills = ((Dictionary<Player.ID, List<Player.ID>>)typeof(MostWantedManager).GetField("playerKills", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager))[Player.ID.P1];
		// P1 kills P2 (1), dies by its own Space press, which removes that kill (0), and then
		// kills three times (1, 2, 3).
		foreach (int count in new[] { 1, 0, 1, 2, 3 })
		{
			Player p1 = Get(Player.ID.P1);
			if (count > 0)
			{
				Get(Player.ID.P2).GetDamage(p1, 1);
			}
			else
			{
				// The round is lost by P1's own action, and the assertion below expects this to
				// take P1's kills from 1 back to 0.
				Keys(KeyCode.Space);
				Until(() => !p1.IsAlive);
			}
			Assert.Equal(count, kills.Count);
			IngameUI ui = IngameUI.Instance;
			Until(() => ui.pressToContinue.gameObject.activeSelf);
			Keys(KeyCode.Space);
			// After the third kill no new round starts; the winner screen comes instead.
			if (count < 3)
			{
				Until(() => IngameUI.Instance != ui && IngameUI.Instance != null);
				Started();
			}
		}
		Until(() => ((UIBattle)IngameUI.Instance).battleWinner.gameObject.activeSelf);
		Assert.Equal("P1", ((UIBattle)IngameUI.Instance).battleWinner.playerText.text);
		Keys(KeyCode.Space);
		Until(() => SceneManager.GetActiveScene().name == "MainMenu");
		Assert.Empty(BootTests.Errors);
	}

	[Fact]
	public void B6_TheHudShowsEachPlayersStarsAndTheCountdownReachesStart()
	{
		Battle(0, 3);
		UIBattle ui = (UIBattle)IngameUI.Instance;
		UIBattlePlayerData[] panels = ui.playerUIContainer.GetComponentsInChildren<UIBattlePlayerData>();
		// In deathmatch the panels list P1 then P2, and every health bar is hidden.
		Assert.Equal(new[] { "P1", "P2" }, Array.ConvertAll(panels, panel => panel.idText.text));
		Assert.All(panels, panel => Assert.False(panel.healthBar.gameObject.activeSelf));
		Get(Player.ID.P2).GetDamage(Get(Player.ID.P1), 1);
		// The star shows as soon as the kill lands, while the score text only reaches 1 after some
		// steps; P2's stays at 0.
		Assert.True(panels[0].playerScore.starAnimator.gameObject.activeSelf);
		Until(() => panels[0].playerScore.scoreText.text == "1");
		Assert.Equal("0", panels[1].playerScore.scoreText.text);
		Assert.Empty(BootTests.Errors);
	}
}
