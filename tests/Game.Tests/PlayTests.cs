using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// P1-P13: the "Game" scene of the host on a room laid out here, with the shipped player, item and
// prefab assets; the player is driven by its keys.
public class PlayTests
{
	private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	private readonly List<string> errors = new List<string>();
	private Player player;

	private static string SourceFolder([CallerFilePath] string path = "") => Path.GetDirectoryName(path);

	/// <summary>A room of floor walled in (x/y rows top down: '#' wall, 'B' block, 'D' destructible, 'P' the player), the Game scene on it.</summary>
	private Player Play(params string[] rows)
	{
		StandIn.Reset();
		foreach (Type type in new[] { typeof(LevelManager), typeof(GameManager), typeof(AdventureData), typeof(ItemManager), typeof(SpawnableManager), typeof(InControlSingleton), typeof(Utility.Audio.AudioManager), typeof(Utility.Persistence.PersistenceManager), typeof(Bomb), typeof(Explosive), typeof(BombDetonator) })
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
				if (!field.IsLiteral && !field.IsInitOnly && !field.FieldType.IsValueType)
					field.SetValue(null, null);
		StandIn.ResourcesRoot = Path.GetFullPath(Path.Combine(SourceFolder(), "..", "..", "src", "Resources"));
		StandIn.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
		StandIn.SceneBuilder = Scenes.Build;
		StandIn.LogHandler = (type, message) => { File.AppendAllText("/tmp/play-log.txt", type + ": " + message + "\n"); if (type == LogType.Error || type == LogType.Exception) this.errors.Add(message); };
		Utility.Persistence.PersistenceManager.Initialize();
		Utility.Audio.AudioManager.Instance.Initialize();
		SpawnableManager.Instance.Initialize("Prefab/Spawnables", "Items");
		GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());
		LevelManager.Instance.GameType = GameType.Adventure;

		int width = rows[0].Length, height = rows.Length;
		TileType[] tiles = new TileType[width * height];
		Point spawn = new Point(1, 1);
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++)
			{
				char c = rows[height - 1 - y][x];
				tiles[y * width + x] = c == '#' ? TileType.WALL : c == 'B' ? TileType.INDESTRUCTIBLE : c == 'D' ? TileType.DESTRUCTIBLE : TileType.FLOOR;
				if (c == 'P')
					spawn = new Point(x, y);
			}
		Room room = new Room(tiles, width, height, 0, new Dictionary<Location, Point> { { Location.BOTTOM, spawn } });
		typeof(Room).GetField("playerSpawnPointTable", Any).SetValue(room, new List<Point> { spawn });
		LevelManager.Instance.Initialize();
		typeof(LevelManager).GetMethod("SetLevel", Any).Invoke(LevelManager.Instance, new object[] { new Level(new List<Room> { room }, new Point(0, 0), null), Resources.Load<Tileset>("Tileset/RanchTileset"), null });
		SceneManager.LoadScene("Game");
		Run(0.1f);
		return this.player = LevelManager.Instance.Player;
	}

	private static void Run(float seconds)
	{
		for (float time = 0; time < seconds; time += 1f / 60f)
			StandIn.Step();
	}

	private static void Hold(KeyCode key, float seconds)
	{
		StandIn.Press(key);
		StandIn.Step();
		Run(seconds);
		StandIn.Release(key);
		StandIn.Step();
	}

	[Fact]
	public void P1_PlayerWalksWithItsKeysAndStopsAtAWall()
	{
		Play("#######",
		     "#P..B.#",
		     "#######");
		Assert.Equal(new Point(1, 1), this.player.Tile);
		Hold(KeyCode.RightArrow, 2f);
		Assert.Equal(new Point(3, 1), this.player.Tile);
		Assert.Equal(3f, this.player.transform.position.x, 3);
		Assert.Empty(this.errors);
	}

	[Fact]
	public void P2_BombFlamesReachPowerTilesBreakTheFirstBlockChainABombHurtOnceAndTheBombsComeBack()
	{
		Play("########",
		     "#..B...#",
		     "#......#",
		     "#......#",
		     "#P..DD.#",
		     "########");
		this.player.Data.IncreaseValue(PropertyType.BOMB_MAXIMUM, 1);
		this.player.Data.IncreaseValue(PropertyType.BOMB_FLAME_COUNT, 1);
		Hold(KeyCode.Space, 0f);
		Hold(KeyCode.RightArrow, 0.5f);
		Hold(KeyCode.Space, 0f);
		Hold(KeyCode.UpArrow, 0.5f);
		Assert.Equal(new Point(3, 3), this.player.Tile);
		Assert.Equal(0, (int)this.player.Data.Bomb.BombAvailable);

		HashSet<Point> burnt = new HashSet<Point>();
		for (int frame = 0; frame < 240; frame++)
		{
			StandIn.Step();
			foreach (Flame flame in UnityEngine.Object.FindObjectsOfType<Flame>())
				burnt.Add(flame.Tile);
		}
		Assert.Equal(new[] { new Point(1, 1), new Point(1, 2), new Point(1, 3), new Point(2, 1), new Point(3, 1), new Point(3, 2), new Point(3, 3) }, burnt.OrderBy(p => p.x * 10 + p.y));
		Room room = LevelManager.Instance.CurrentRoom;
		Assert.Equal(TileType.FLOOR, room.GetTileType(4, 1));
		Assert.Equal(TileType.DESTRUCTIBLE, room.GetTileType(5, 1));
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bomb>());
		Assert.Equal(2, this.player.Data.HealthProperties.Health.Value);
		Assert.Equal(2, (int)this.player.Data.Bomb.BombAvailable);
		Assert.Empty(this.errors);
	}

	private void Equip(string path, int amount = 0)
	{
		this.player.Data.EquipItem(Resources.Load<EquipableItem>("Items/" + path), amount);
	}

	[Fact]
	public void P3_TimerBombSetWithTheBumpersExplodesAtItsTickAndRemoteBombsGoOffInPlacementOrder()
	{
		Play("############",
		     "#P.........#",
		     "############");
		Equip("Active/Bomb/BombTimer");
		for (int i = 0; i < 4; i++)
			Hold(KeyCode.KeypadPlus, 0f);
		Assert.Equal(4, this.player.Data.Bomb.Timer.Value);
		Hold(KeyCode.Space, 0f);
		Run(1.1f);
		Assert.Single(Bomb.BombTable);
		Run(0.2f);
		Assert.Empty(Bomb.BombTable);

		Equip("Active/Bomb/BombDetonator");
		this.player.Data.IncreaseValue(PropertyType.BOMB_MAXIMUM, 1);
		for (int i = 0; i < 2; i++)
		{
			Hold(KeyCode.RightArrow, 0.4f);
			Hold(KeyCode.Space, 0f);
		}
		Hold(KeyCode.RightArrow, 0.4f);
		Assert.Equal(new[] { 3, 5 }, Bomb.BombTable.Select(bomb => bomb.Tile.x));
		Hold(KeyCode.S, 0.2f);
		Assert.Equal(5, Assert.Single(Bomb.BombTable).Tile.x);
		Hold(KeyCode.S, 0.2f);
		Assert.Empty(Bomb.BombTable);
		Assert.Empty(this.errors);
	}

	/// <summary>The tiles flames burn on in the next seconds.</summary>
	private static HashSet<Point> Burnt(float seconds)
	{
		HashSet<Point> burnt = new HashSet<Point>();
		for (float time = 0; time < seconds; time += 1f / 60f)
		{
			StandIn.Step();
			foreach (Flame flame in UnityEngine.Object.FindObjectsOfType<Flame>())
				burnt.Add(flame.Tile);
		}
		return burnt;
	}

	[Fact]
	public void P4_ColtShotSetsOffABombMolotovLandsAndBurnsTrapIsDropped()
	{
		Play("#########",
		     "#P......#",
		     "#########");
		Equip("Active/Special/Colt", 6);
		Hold(KeyCode.Space, 0f);
		Hold(KeyCode.RightArrow, 0.6f);
		Hold(KeyCode.LeftArrow, 0f);
		Hold(KeyCode.S, 1f);
		Assert.Empty(Bomb.BombTable);
		Assert.Equal(75, this.player.Data.Special.SpecialMana.Value);

		Equip("Active/Bomb/Molotov");
		Hold(KeyCode.Space, 0f);
		Assert.Equal(new[] { new Point(1, 1), new Point(2, 1), new Point(3, 1) }, Burnt(1.5f).OrderBy(p => p.x));
		Assert.Equal(1, (int)this.player.Data.Bomb.BombAvailable);

		Equip("Active/Special/Traps", 6);
		Hold(KeyCode.S, 0f);
		Assert.Equal(this.player.Tile, new Point(UnityEngine.Object.FindObjectOfType<Trap>().transform.position));
		Assert.Empty(this.errors);
	}

	[Fact]
	public void P5_JumpAbilityHopsOverABlockAndAMedkitSpendsItsCountToHeal()
	{
		Play("#######",
		     "#P.D..#",
		     "#######");
		Equip("Active/Ability/Jump");
		StandIn.Press(KeyCode.RightArrow);
		Run(0.5f);
		Assert.Equal(new Point(2, 1), this.player.Tile);
		Hold(KeyCode.D, 0f);
		Assert.True(this.player.isInvulnerable);
		StandIn.Release(KeyCode.RightArrow);
		Run(0.6f);
		Assert.Equal(new Point(4, 1), this.player.Tile);
		Assert.False(this.player.isInvulnerable);

		this.player.GetDamage(null, 1);
		Equip("Active/Special/Medkit", 1);
		Hold(KeyCode.S, 0f);
		Assert.Equal(3, this.player.Data.HealthProperties.Health.Value);
		Assert.True(this.player.Data.Special.IsEmpty);
		Assert.Empty(this.errors);
	}

	private static Pickup Drop(ItemType type, int x, int y)
	{
		Pickup pickup = ItemManager.Instance.GetItemPickup(type, true);
		pickup.Initialize(LevelManager.Instance.CurrentRoom, new Point(x, y));
		return pickup;
	}

	[Fact]
	public void P6_PickedUpAmmoPouchRaisesBombsAndFlamesAndTheHudShowsIt()
	{
		Play("#####",
		     "#P..#",
		     "#####");
		Drop(ItemType.AMMO_POUCH, 2, 1);
		Hold(KeyCode.RightArrow, 0.3f);
		Assert.True(this.player.Data.Passive.ItHoldsItem(ItemType.AMMO_POUCH));
		Assert.Equal(2, (int)this.player.Data.Bomb.FlameCount);
		PlayerDataUI hud = UnityEngine.Object.FindObjectOfType<PlayerDataUI>();
		Assert.Equal(2, hud.bombBar.SlotCount);
		Assert.Equal(2, hud.bombBar.FilledSlotCount);
		// The default loadout's three passives and the pouch.
		Assert.Equal(4, hud.passiveStack.childCount);
		Assert.Empty(this.errors);
	}

	[Fact]
	public void P7_GoldSplitsIntoIngotPouchAndCoinThatAddUpWhenPickedUp()
	{
		Play("#######",
		     "#P....#",
		     "#######");
		Room room = LevelManager.Instance.CurrentRoom;
		GoldSpawner gold = new GoldSpawner(31, new Point(3, 1));
		gold.Initialize(room);
		gold.Spawn(room);
		Assert.Equal(new[] { ItemType.GOLD_COIN, ItemType.GOLD_POUCH, ItemType.GOLD_INGOT }, UnityEngine.Object.FindObjectsOfType<Pickup>().Select(pickup => pickup.item.Type).OrderBy(type => type));
		Hold(KeyCode.RightArrow, 1f);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Pickup>());
		Assert.Equal(31, AdventureData.Instance.Gold.Value);
		Assert.Empty(this.errors);
	}

	[Fact]
	public void P12_CameraFollowsThePlayerAlongAWideRoomAndShakesAtAnExplosion()
	{
		string wall = new string('#', 41);
		Play(wall, "#P" + new string('.', 38) + "#", wall);
		Transform rig = UnityEngine.Object.FindObjectOfType<CameraTracking>().transform;
		float start = rig.position.x;
		Hold(KeyCode.RightArrow, 4f);
		Assert.True(rig.position.x > start + 5f);
		Assert.Equal(this.player.transform.position.x, rig.position.x, 3);

		Transform shake = UnityEngine.Object.FindObjectOfType<CameraShake>().transform;
		Hold(KeyCode.Space, 0f);
		Hold(KeyCode.LeftArrow, 0.5f);
		bool shaken = false;
		for (float time = 0; time < 2.5f; time += 1f / 60f, StandIn.Step())
			shaken |= shake.localPosition != Vector3.zero;
		Assert.True(shaken);
		Assert.Empty(this.errors);
	}

	[Fact]
	public void P13_CheatCodeUnlocksTheHotkeysThatAddGoldAndAKey()
	{
		Play("####",
		     "#P.#",
		     "####");
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Cheats"));
		StandIn.Step();
		Hold(KeyCode.Alpha1, 0f);
		Assert.Equal(0, AdventureData.Instance.Gold.Value);
		StandIn.TypeText("iddqd");
		StandIn.Step();
		Hold(KeyCode.Alpha1, 0f);
		Hold(KeyCode.Alpha2, 0f);
		Assert.Equal(100, AdventureData.Instance.Gold.Value);
		Assert.Equal(1, AdventureData.Instance.Keys.Value);
		Assert.Empty(this.errors);
	}
}
