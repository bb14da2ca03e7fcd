/*
 * Each test lays out one room from strings, loads the Game scene on it as a real level would be
 * set, and drives the player by its keys frame by frame. Checks cover tiles, bombs, flames, items,
 * gold, HUD, camera and events. Play starts the services the scene needs, turns the rows into a
 * tile array with the bottom row as y = 0, and sets the level through the private SetLevel by
 * reflection. Run and Hold count time in frames of 1/60 s, and Seen collects what appears over
 * several frames, since flames and popups last only a while.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// P1-P13: the host's "Game" scene on a room laid out here, with the shipped player, item and prefab
// assets; the player is driven by its keys. P9 and P10 (enemies, bosses' achievements) are in EnemyTests;
// P10's boss talk is here.
public class PlayTests : IDisposable
{
	/// <summary>
	/// Reflection flags covering every member kind, used for the private field and method that Play
	/// sets.
	/// </summary>
	private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
	private Player player;

	/// <summary>
	/// Any test that left errors in BootTests fails here.
	/// </summary>
	public void Dispose() => Assert.Empty(BootTests.Errors);

	/// <summary>The Game scene on a room of these rows, top row first: '#' wall, 'B' block, 'D'
	/// destructible, 'P' the player's spawn, anything else floor. The level is set as LoadLevel sets it.</summary>
	private void Play(params string[] rows)
	{
		BootTests.Fresh();
		Utility.Persistence.PersistenceManager.Initialize();
		Utility.Audio.AudioManager.Instance.Initialize();
		SpawnableManager.Instance.Initialize("Prefab/Spawnables", "Items");
		GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());
		LevelManager.Instance.GameType = GameType.Adventure;

		int width = rows[0].Length, height = rows.Length;
		TileType[] tiles = new TileType[width * height];
		Point spawn = default;
		for (int y = 0; y < height; y++)
			for (int x = 0; x < width; x++)
			{
				// Rows are given top first but stored bottom first: string height - 1 - y becomes
				// tile row y. In a 3-row room the middle string is y = 1, so the P in "#P..#"
				// spawns at (1, 1); P, E and dots are all floor.
				char c = rows[height - 1 - y][x];
				tiles[y * width + x] = c == '#' ? TileType.WALL : c == 'B' ? TileType.INDESTRUCTIBLE : c == 'D' ? TileType.DESTRUCTIBLE : TileType.FLOOR;
				if (c == 'P')
					spawn = new Point(x, y);
			}
		Room room = new Room(tiles, width, height, 0, new Dictionary<Location, Point> { { Location.BOTTOM, spawn } });
		// The player spawn list is replaced outright, so the player starts on P.
		typeof(Room).GetField("playerSpawnPointTable", Any).SetValue(room, new List<Point> { spawn });
		LevelManager.Instance.Initialize();
		// The level holds this one room at (0, 0) and uses the ranch tileset.
		typeof(LevelManager).GetMethod("SetLevel", Any).Invoke(LevelManager.Instance, new object[] { new Level(new List<Room> { room }, new Point(0, 0), null), Resources.Load<Tileset>("Tileset/RanchTileset"), null });
		SceneManager.LoadScene("Game");
		// A tenth of a second lets the scene spawn the player before it is read.
		Run(0.1f);
		this.player = LevelManager.Instance.Player;
	}

	private static void Run(float seconds)
	{
		// Time is counted in 1/60 s frames, so Run(0.5f) takes about 30 steps.
		for (float time = 0; time < seconds; time += 1f / 60f)
			StandIn.Step();
	}

	private static void Hold(KeyCode key, float seconds)
	{
		// Hold(key, 0) is a one-frame tap, followed by one released frame.
		StandIn.Press(key);
		StandIn.Step();
		Run(seconds);
		StandIn.Release(key);
		StandIn.Step();
	}

	[Fact]
	public void P1_PlayerWalksWithItsKeysAndStopsAtABlock()
	{
		Play("#######",
		     "#P..B.#",
		     "#######");
		Assert.Equal(new Point(1, 1), this.player.Tile);
		Hold(KeyCode.RightArrow, 2f);
		// Two seconds of walking stop at column 3, next to the B at column 4, with the position
		// aligned to the tile.
		Assert.Equal(new Point(3, 1), this.player.Tile);
		Assert.Equal(3f, this.player.transform.position.x, 3);
	}

	[Fact]
	public void P2_FlamesReachPowerTilesBreakABlockChainABombHurtOnceAndBombsComeBack()
	{
		Play("########",
		     "#..B...#",
		     "#......#",
		     "#......#",
		     "#P..DD.#",
		     "########");
		// One more bomb and one more flame count than at the start.
		this.player.Data.IncreaseValue(PropertyType.BOMB_MAXIMUM, 1);
		this.player.Data.IncreaseValue(PropertyType.BOMB_FLAME_COUNT, 1);
		Hold(KeyCode.Space, 0f);
		Hold(KeyCode.RightArrow, 0.5f);
		Hold(KeyCode.Space, 0f);
		Hold(KeyCode.UpArrow, 0.5f);
		// The player ends at (3, 3) with both bombs down and none left to place.
		Assert.Equal(new Point(3, 3), this.player.Tile);
		Assert.Equal(0, (int)this.player.Data.Bomb.BombAvailable);

		// Flame tiles over 4 s are ordered by x then y, and x * 10 + y works because y stays below
		// 10. (4, 1) is not burnt, but it was destructible and is floor afterwards, while (5, 1)
		// beyond it stays.
		Assert.Equal(new[] { new Point(1, 1), new Point(1, 2), new Point(1, 3), new Point(2, 1), new Point(3, 1), new Point(3, 2), new Point(3, 3) }, Burnt(4f).OrderBy(p => p.x * 10 + p.y));
		Room room = LevelManager.Instance.CurrentRoom;
		Assert.Equal(TileType.FLOOR, room.GetTileType(4, 1));
		Assert.Equal(TileType.DESTRUCTIBLE, room.GetTileType(5, 1));
		Assert.Empty(Object.FindObjectsOfType<Bomb>());
		// Health is down by one from three.
		Assert.Equal(2, this.player.Data.HealthProperties.Health.Value);
		Assert.Equal(2, (int)this.player.Data.Bomb.BombAvailable);
	}

	[Fact]
	public void P2_ABombDestroyedUnexplodedLeavesTheBombTable()
	{
		Play("#####",
		     "#P..#",
		     "#####");
		Hold(KeyCode.Space, 0f);
		Assert.Single(Bomb.BombTable);
		// Destroying the object without exploding it must still take the bomb out of the static
		// BombTable within a few frames.
		Object.Destroy(Bomb.BombTable[0].gameObject);
		Run(0.1f);
		Assert.Empty(Bomb.BombTable);
	}

	private void Equip(string path, int amount = 0)
	{
		this.player.Data.EquipItem(Resources.Load<EquipableItem>("Items/" + path), amount);
	}

	[Fact]
	public void P3_TimerSetWithBumpersExplodesAtItsTickRemoteBombsGoOffInOrder()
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
		// Two rounds of walking right and placing leave bombs at x 3 and x 5, in placement order.
		for (int i = 0; i < 2; i++)
		{
			Hold(KeyCode.RightArrow, 0.4f);
			Hold(KeyCode.Space, 0f);
		}
		Hold(KeyCode.RightArrow, 0.4f);
		Assert.Equal(new[] { 3, 5 }, Bomb.BombTable.Select(bomb => bomb.Tile.x));
		// Each S press sets off the oldest remaining bomb: x 3 first, then x 5.
		Hold(KeyCode.S, 0.2f);
		Assert.Equal(5, Assert.Single(Bomb.BombTable).Tile.x);
		Hold(KeyCode.S, 0.2f);
		Assert.Empty(Bomb.BombTable);
	}

	/// <summary>What is seen in the next seconds, frame by frame.</summary>
	private static HashSet<T> Seen<T>(float seconds, Func<IEnumerable<T>> now)
	{
		HashSet<T> seen = new HashSet<T>();
		for (float time = 0; time < seconds; time += 1f / 60f)
		{
			// Stepping comes first and sampling after, so the set holds what exists after each
			// frame, with repeats across frames merged.
			StandIn.Step();
			seen.UnionWith(now());
		}
		return seen;
	}

	private static HashSet<Point> Burnt(float seconds) => Seen(seconds, () => Object.FindObjectsOfType<Flame>().Select(flame => flame.Tile));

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
		// The trap is dropped on the player's own tile; its world position converts back to a
		// Point.
		Assert.Equal(this.player.Tile, new Point(Object.FindObjectOfType<Trap>().transform.position));
	}

	[Fact]
	public void P5_JumpHopsOverABlockMedkitSpendsItsCountToHeal()
	{
		Play("#######",
		     "#P.D..#",
		     "#######");
		Equip("Active/Ability/Jump");
		// Right is held throughout, and D mid-way triggers the jump. While jumping the player is
		// invulnerable and passes the D block at (3, 1) to land at (4, 1).
		StandIn.Press(KeyCode.RightArrow);
		Run(0.5f);
		Assert.Equal(new Point(2, 1), this.player.Tile);
		Hold(KeyCode.D, 0f);
		Assert.True(this.player.isInvulnerable);
		StandIn.Release(KeyCode.RightArrow);
		Run(0.6f);
		Assert.Equal(new Point(4, 1), this.player.Tile);
		Assert.False(this.player.isInvulnerable);

		// One damage, then a medkit with count 1: health is back to 3 and the count is spent to 0.
		this.player.GetDamage(null, 1);
		Equip("Active/Special/Medkit", 1);
		Hold(KeyCode.S, 0f);
		Assert.Equal(3, this.player.Data.HealthProperties.Health.Value);
		Assert.Equal(0, this.player.Data.Special.SpecialCount.Value);
	}

	[Fact]
	public void P6_PickedUpAmmoPouchRaisesBombsAndFlamesOnTheHud()
	{
		Play("#####",
		     "#P..#",
		     "#####");
		PlayerDataUI hud = Object.FindObjectOfType<PlayerDataUI>();
		// The icon count is taken before the pickup, so the +1 comes from the pouch alone.
		int icons = hud.passiveStack.childCount;
		// The pouch lies one tile right of the player and is walked onto.
		ItemManager.Instance.GetItemPickup(ItemType.AMMO_POUCH, true).Initialize(LevelManager.Instance.CurrentRoom, new Point(2, 1));
		Hold(KeyCode.RightArrow, 0.3f);
		Assert.True(this.player.Data.Passive.ItHoldsItem(ItemType.AMMO_POUCH));
		Assert.Equal(2, (int)this.player.Data.Bomb.FlameCount);
		Assert.Equal(2, hud.bombBar.SlotCount);
		Assert.Equal(2, hud.bombBar.FilledSlotCount);
		Assert.Equal(icons + 1, hud.passiveStack.childCount);
	}

	[Fact]
	public void P6_ABuffLeavesThePassiveSlotWhenItsTimeRunsOut()
	{
		Play("#####",
		     "#P..#",
		     "#####");
		// No item type names the one buff (Diarrhea), so it is made here as its asset would be.
		Buff buff = new Assets.Scripts.Item.Items.Equipment.Passive.Buffs.Diarrhea { duration = 1f };
		// The type and class the asset would carry are set by hand, and EquipItem must accept the
		// buff with them.
		buff.itemType = new StringSerializedItemType { Value = ItemType.NONE };
		buff.itemClass = new StringSerializedItemClass { Value = ItemClass.Passive };
		Assert.True(this.player.Data.EquipItem(buff, 0));
		Assert.Contains(buff, this.player.Data.Passive.ItemTable);
		// 1.1 s passes the 1 s duration.
		Run(1.1f);
		Assert.DoesNotContain(buff, this.player.Data.Passive.ItemTable);
	}

	[Fact]
	public void P7_GoldSplitsIntoIngotPouchAndCoinThatAddUp()
	{
		Play("#######",
		     "#P....#",
		     "#######");
		Room room = LevelManager.Instance.CurrentRoom;
		GoldSpawner gold = new GoldSpawner(31, new Point(3, 1));
		gold.Initialize(room);
		gold.Spawn(room);
		// 31 gold is spawned as one coin, one pouch and one ingot; walking over them all must add
		// back to 31.
		Assert.Equal(new[] { ItemType.GOLD_COIN, ItemType.GOLD_POUCH, ItemType.GOLD_INGOT }, Object.FindObjectsOfType<Pickup>().Select(pickup => pickup.item.Type).OrderBy(type => type));
		Hold(KeyCode.RightArrow, 1f);
		Assert.Empty(Object.FindObjectsOfType<Pickup>());
		Assert.Equal(31, AdventureData.Instance.Gold.Value);
	}

	/// <summary>The game's stand-still enemy (idle for long), with the collider, sprite, health canvas and animator Enemy reads.</summary>
	private static EnemyStub Stub(int x, int y)
	{
		EnemyStub enemy = Object.Instantiate(Resources.Load<GameObject>("Prefab/Enemies/EnemyStub"), new Vector3(x, 0, y), Quaternion.identity).GetComponent<EnemyStub>();
		// Both idle durations are set to 100, so the stub stays put for the whole test.
		enemy.minIdleDuration = enemy.maxIdleDuration = 100;
		return enemy;
	}

	[Fact]
	public void P8_TwoChainedBombsHittingTwoEnemiesDropAReward()
	{
		Play("#########",
		     "####.####",
		     "#.E.P.E.#",
		     "#########");
		Object.Instantiate(Resources.Load<GameObject>("Prefab/FeedbackManager"));
		Stub(2, 1);
		Stub(6, 1);
		this.player.Data.IncreaseValue(PropertyType.BOMB_MAXIMUM, 1);
		this.player.Data.IncreaseValue(PropertyType.BOMB_FLAME_COUNT, 1);
		// Bombs are placed at x 3 and x 5, beside the enemies at 2 and 6, and the player then
		// steps into the pocket at (4, 2), the one open tile off the row.
		Hold(KeyCode.LeftArrow, 0.2f);
		Hold(KeyCode.Space, 0f);
		Hold(KeyCode.RightArrow, 0.4f);
		Hold(KeyCode.Space, 0f);
		Hold(KeyCode.LeftArrow, 0.2f);
		Hold(KeyCode.UpArrow, 0.3f);
		Assert.Equal(new[] { 3, 5 }, Bomb.BombTable.Select(bomb => bomb.Tile.x));
		// Texts are gathered over 3 s because the popups appear and go.
		HashSet<string> texts = Seen(3f, () => Object.FindObjectsOfType<UnityEngine.UI.Text>().Select(text => text.text));
		// Each stub is left at 1 health.
		Assert.All(Object.FindObjectsOfType<Enemy>(), enemy => Assert.Equal(1, enemy.CurrentHealth));
		Assert.NotEmpty(Object.FindObjectsOfType<Pickup>());
		Assert.Contains("WOW!", texts);
		Assert.Contains("2x COMBO", texts);
	}

	[Fact]
	public void P10_TheBossRoomShowsTheBossPortraitAndTheTalkLineByLine()
	{
		Play("#####",
		     "#P..#",
		     "#####");
		Room room = LevelManager.Instance.CurrentRoom;
		// The room is made a boss room with one enemy and player level 0, both set through
		// reflection, and Game is loaded again so the scene starts with the talk.
		room.ItIsBossRoom = true;
		typeof(Room).GetProperty("EnemyCount").SetValue(room, 1);
		typeof(LevelManager).GetProperty("PlayerLevel").SetValue(LevelManager.Instance, 0);
		SceneManager.LoadScene("Game");
		Run(2.1f);
		BossDialogue dialogue = Object.FindObjectOfType<BossDialogue>();
		Assert.Equal("EvilGoat", dialogue.portraitContainers[1].sprite.name);
		Run(2f);
		Assert.Equal("Player, line 1.", dialogue.textField1.text);
		// The player stays disabled while the talk runs and is enabled after the last line closes
		// the dialogue.
		Assert.False(LevelManager.Instance.Player.enabled);
		Hold(KeyCode.Space, 0f);
		Run(2f);
		Assert.True(dialogue.portraitContainers[1].gameObject.activeSelf);
		Assert.Equal("Evil Goat, line 1.", dialogue.textField2.text);
		Hold(KeyCode.Space, 0f);
		Run(1.1f);
		// Unity's overloaded == is true for a destroyed object, so this checks that the dialogue
		// was destroyed.
		Assert.True(dialogue == null);
		Assert.True(LevelManager.Instance.Player.enabled);
	}

	[Fact]
	public void P11_EnemyKillsThePlayerAsTheAttackerAndTheGameIsOver()
	{
		Play("######",
		     "#P...#",
		     "######");
		EnemyStub enemy = Stub(3, 1);
		// A collision distance of 1 and damage of 3: walking into the stub kills a three-health
		// player in one hit.
		enemy.playerCollisionDistance = 1;
		enemy.damageOnCollision = 3;
		Dictionary<GameEventType, PlayerEventMessage> events = new Dictionary<GameEventType, PlayerEventMessage>();
		// The listener keeps the last message for each event type.
		GameManager.Instance.GameEvent.AddListener((type, message) => events[type] = message as PlayerEventMessage);
		Hold(KeyCode.RightArrow, 0.3f);
		Assert.False(this.player.IsAlive);
		Assert.Same(enemy, events[GameEventType.PLAYER_KILLED].Murderer);
		Assert.Same(enemy, events[GameEventType.PLAYER_DEATH].Murderer);
		Run(5f);
		Assert.Equal("GameOverScreen", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void P12_CameraFollowsThePlayerAndShakesAtAnExplosion()
	{
		// 81 columns wide: P sits at x 40, after the # and 39 dots, which is the middle column.
		string wall = new string('#', 81), floor = new string('.', 39);
		Play(wall, "#" + floor + "P" + floor + "#", wall);
		Transform rig = Object.FindObjectOfType<CameraTracking>().transform;
		Assert.Equal(40f, rig.position.x, 3);
		Hold(KeyCode.RightArrow, 2f);
		// After 2 s of walking right, the rig is past 49 and exactly on the player's x.
		Assert.True(rig.position.x > 49f);
		Assert.Equal(this.player.transform.position.x, rig.position.x, 3);

		Transform shake = Object.FindObjectOfType<CameraShake>().transform;
		Hold(KeyCode.Space, 0f);
		Hold(KeyCode.LeftArrow, 0.5f);
		// More than one distinct local position over 2.5 s means the shake moved.
		Assert.True(Seen(2.5f, () => new[] { shake.localPosition }).Count > 1);
	}

	[Fact]
	public void P13_CheatCodeUnlocksHotkeysThatAddGoldAndAKey()
	{
		Play("####",
		     "#P.#",
		     "####");
		StandIn.Step();
		// Before the code is typed, Alpha1 does nothing.
		Hold(KeyCode.Alpha1, 0f);
		Assert.Equal(0, AdventureData.Instance.Gold.Value);
		StandIn.TypeText("iddqd");
		StandIn.Step();
		// After typing, Alpha1 adds 100 gold and Alpha2 adds one key.
		Hold(KeyCode.Alpha1, 0f);
		Hold(KeyCode.Alpha2, 0f);
		Assert.Equal(100, AdventureData.Instance.Gold.Value);
		Assert.Equal(1, AdventureData.Instance.Keys.Value);
	}
}
