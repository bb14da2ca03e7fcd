using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// B1-B6: battles joined on the keyboard and a stand-in pad through the menu, on the shipped arena.
public class BattleTests
{
	private static void Until(Func<bool> condition, float seconds = 10f)
	{
		for (float time = 0f; !condition(); time += 1f / 60f)
		{
			Assert.True(time < seconds, "timed out in " + SceneManager.GetActiveScene().name + ": " + string.Join("\n", BootTests.Errors));
			StandIn.Step();
		}
	}

	private static void Keys(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys)
		{
			BootTests.Press(key);
			BootTests.Run(0.5f);
			File.AppendAllText("/tmp/battle-debug.txt", key + " -> " + (UnityEngine.EventSystems.EventSystem.current?.currentSelectedGameObject?.name) + " pages:" + string.Join(",", Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<DialogPage>(), p => p.name)) + " joined:" + string.Join(",", Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<BattleJoinPlayer>(), p => p.Joined + "/" + (p.JoinActionSet?.Device?.ToString() ?? "-"))) + "\n");
		}
	}

	private static T Part<T>(string prefab, Component parent) where T : Component
	{
		GameObject part = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Battle/" + prefab));
		part.transform.SetParent(parent.transform, false);
		return part.GetComponent<T>();
	}

	/// <summary>The host's battle scene with the parts its HUD lacks there yet, from the battle's prefabs.</summary>
	private static void Scene(string name)
	{
		Scenes.Build(name);
		if (name != "Battle") return;
		UIBattle ui = UnityEngine.Object.FindObjectOfType<UIBattle>();
		UIBattlePlayerScore row = ui.battleScore.playerScorePrefab;
		row.starContainerPrefab.gameObject.AddComponent<HorizontalLayoutGroup>();
		row.starPrefab = Part<UIBattleStar>("Star", row);
		ui.lastManStanding.starLeft = Part<UIBattleStar>("Star", ui.lastManStanding);
		ui.lastManStanding.starRight = Part<UIBattleStar>("Star", ui.lastManStanding);
		ui.playerUIPrefab.playerScore = Part<UIBattleHUDPlayerScore>("HUDScore", ui.playerUIPrefab);
		FeedbackManager feedback = new GameObject("FeedbackManager").AddComponent<FeedbackManager>();
		feedback.feedbackTextPrefab = Resources.Load<GameObject>("Battle/FeedbackText");
		feedback.comboTextPrefab = Resources.Load<GameObject>("Battle/ComboText");
	}

	/// <summary>The main menu; the keyboard (P1) and a pad (P2) join and go on to the settings page.</summary>
	private static void Join()
	{
		BootTests.Boot(Path.Combine(Path.GetTempPath(), "battle-tests"));
		foreach (Type type in new[] { typeof(AdventureData), typeof(ItemManager), typeof(SpawnableManager), typeof(PlayerDataAsset), typeof(RoomTechnique) })
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
				if (!field.IsInitOnly && !field.IsLiteral) field.SetValue(null, null);
		StandIn.SceneBuilder = Scene;
		UnityEngine.Random.InitState(1);
		SceneManager.LoadScene("MainMenu");
		BootTests.Run(1f);
		// The arena's tileset holds the pickup pads (the host's scene table still names the ranch's).
		UnityEngine.Object.FindObjectOfType<LevelInformation>().battleLevelTable[0].tileset = Resources.Load<Tileset>("Battle/BattleTileset");
		Keys(KeyCode.Return, KeyCode.DownArrow, KeyCode.Space);
		// Plugged in once the join page has given the keyboard the first slot.
		BootTests.Run(1f);
		Keys();
		File.AppendAllText("/tmp/battle-debug.txt", "devices " + InputManager.Devices.Count + " pages:" + string.Join(",", Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<DialogPage>(), p => p.name)) + " joined:" + string.Join(",", Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<BattleJoinPlayer>(), p => p.Joined + "/" + (p.JoinActionSet?.Device?.ToString() ?? "-"))) + "\n");
		UnityInputDevice pad = new UnityInputDevice(1);
		InputManager.AttachDevice(pad);
		Keys(KeyCode.Space);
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
		for (int i = 3; i > count; i--) keys.Add(KeyCode.LeftArrow);
		keys.AddRange(new[] { KeyCode.Space, KeyCode.DownArrow, KeyCode.RightArrow, KeyCode.Space, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Space });
		Keys(keys.ToArray());
		Until(() => SceneManager.GetActiveScene().name == "Battle" && UnityEngine.Object.FindObjectsOfType<Player>().Length == 2);
		BootTests.Run(0.1f);
		return (BattleManager)GameManager.Instance.GameTypeManager;
	}

	[Fact]
	public void B1_TwoJoinedPlayersStartABattleWithTheChosenSettings()
	{
		BattleManager manager = Battle(1, 2);
		Assert.IsType<LastManStandingManager>(manager);
		Assert.Equal(2, manager.Settings.count);
		Assert.Equal("ARENA", manager.Settings.levelInfo.chapterTitle);
		Assert.Equal(new[] { Player.ID.P1, Player.ID.P2 }, GameManager.Instance.PlayerTable);
		File.AppendAllText("/tmp/battle-debug.txt", string.Join("\n", BootTests.Errors));
		Assert.Empty(BootTests.Errors);
	}

	[Fact]
	public void B2_TheArenaSpawnsThePlayersOnItsSpawnPointsWithTheirStartingStats()
	{
		Battle(0, 3);
		Room room = LevelManager.Instance.CurrentRoom;
		foreach (Player player in UnityEngine.Object.FindObjectsOfType<Player>())
		{
			Assert.Equal(room.PlayerSpawnPointTable[(int)player.Id - 1], player.Tile);
			Assert.Equal(1, (int)player.Data.HealthProperties.Health);
			Assert.Equal(ItemType.BOMB, (ItemType)player.Data.Bomb.Item.itemType);
		}
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<PickupInstantiator>());
		BootTests.Run(2f);
		Pickup pickup = Assert.Single(UnityEngine.Object.FindObjectsOfType<PickupSpawnTile>(), pad => pad.pickup != null).pickup;
		Assert.Contains(pickup.item.Type, new[] { ItemType.FLAME_UP, ItemType.BOMB_UP, ItemType.JUMP, ItemType.ROLL, ItemType.COLT, ItemType.TRAP, ItemType.SHOTGUN, ItemType.SPECIAL_BOMB_NUCLEAR, ItemType.MOLOTOV, ItemType.BOMB_POWER, ItemType.BOMB_NITRO, ItemType.SPEED_BOOST_SMALL });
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
		p2.GetDamage(p1, 1);
		Assert.True(p2.IsAlive);
		Assert.Equal(1, (int)p1.Data.Score);
		p2.GetDamage(p1, 1);
		Assert.False(p2.IsAlive);
		UIBattle ui = (UIBattle)IngameUI.Instance;
		Until(() => ui.battleScore.buttonContinue.gameObject.activeSelf);
		Keys(KeyCode.Space);
		Until(() => ui.lastManStanding.btnContinue.gameObject.activeSelf);
		Assert.Equal(PlayerDataAsset.Instance.GetPlayerColor(Player.ID.P1), ui.lastManStanding.background.color);
		Keys(KeyCode.Space);
		Until(() => SceneManager.GetActiveScene().name == "MainMenu");
		Assert.Empty(BootTests.Errors);
	}
}
