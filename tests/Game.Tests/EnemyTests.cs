using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Utility.Audio;
using Utility.Persistence;
using Xunit;

// P9/P10: one enemy of each family on the engine stand-in, in a floor room with the player: the
// state its attack rests on, and its death counted by LevelManager (room cleared). Each enemy comes
// from its shipped prefab through the room spawner, as the game spawns it.
public class EnemyTests
{
	private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	private Player player;
	private Profile profile;
	private bool roomCleared;

	// The game keeps its managers in lazy statics and sets some members only on paths a test does
	// not take (level loading, player spawning), so those are written here.
	private static void Set(object target, string name, object value)
	{
		Type type = target as Type ?? target.GetType();
		object owner = target is Type ? null : target;
		FieldInfo field = type.GetField(name, Any);
		if (field != null)
			field.SetValue(owner, value);
		else
			type.GetProperty(name, Any).SetValue(owner, value);
	}

	private static object StateOf(MonoBehaviour enemy)
	{
		Component context = (Component)enemy.GetComponent<IStateContext>();
		return context.GetType().BaseType.GetField("state", Any).GetValue(context);
	}

	private static void Until(Func<bool> condition, float seconds = 10f)
	{
		for (float time = 0; !condition(); time += 1f / 60f)
		{
			Assert.True(time < seconds, "timed out");
			StandIn.Step();
		}
	}

	private void SetUp(int width, int height, Point player_tile, bool boss_room = false)
	{
		BootTests.Fresh();
		PersistenceManager.LoadProfile(true);
		this.profile = PersistenceManager.Profile;
		this.profile.SetLoadout(new List<ItemType>());
		AudioManager.Instance.Initialize();
		SpawnableManager.Instance.Initialize("Prefab/Spawnables", "Items");
		Set(GameManager.Instance, "GameEvent", new GameEvent());
		// The adventure's own manager, but in a boss room: its GAME_FINISHED opens the end screen.
		if (!boss_room)
			Set(GameManager.Instance, "internalManager", new AdventureManager());

		LevelManager level = LevelManager.Instance;
		level.Initialize();
		level.Tileset = new Tileset();
		GameObject camera = new GameObject("Camera");
		new GameObject("Shake").AddComponent<CameraShake>().transform.SetParent(camera.transform);
		level.Camera = camera.AddComponent<CameraTracking>();
		level.Camera.enabled = false;
		level.RoomClearedEvent.AddListener(() => this.roomCleared = true);

		TileType[] tiles = new TileType[width * height];
		Array.Fill(tiles, TileType.FLOOR);
		Room room = new Room(tiles, width, height, 0, new Dictionary<Location, Point> { { Location.BOTTOM, player_tile } });
		room.ItIsBossRoom = boss_room;
		Set(level, "currentRoom", room);

		// The player stands still: only its tile, collider and data are used.
		this.player = new GameObject("Player").AddComponent<Player>();
		this.player.tag = "Player";
		this.player.gameObject.AddComponent<BoxCollider>();
		this.player.enabled = false;
		this.player.Id = Player.ID.P1;
		this.player.Initialize(room, player_tile);
		Set(level, "Player", this.player);
	}

	// An enemy as the room's spawner makes it: its shipped prefab, looked up by type, on its tile.
	private static T Spawn<T>(SpawnableType type, Point tile) where T : Enemy
	{
		Room room = LevelManager.Instance.CurrentRoom;
		SpawnSingle spawner = new SpawnSingle(type, tile);
		spawner.Initialize(room);
		room.AddSpawner(spawner);
		spawner.Spawn(room);
		return (T)spawner.Instance;
	}

	private void KillAndCheckCounted(Enemy enemy)
	{
		Assert.Equal(1, LevelManager.Instance.LivingEnemyCount);
		enemy.GetDamage(this.player, enemy.maxHealth);
		CheckCounted(enemy);
	}

	private void CheckCounted(Enemy enemy)
	{
		Until(() => enemy == null);
		Assert.Equal(0, LevelManager.Instance.LivingEnemyCount);
		Assert.True(this.roomCleared);
		Assert.Empty(BootTests.Errors);
	}

	// True once BOSS_DEFEATED was raised and the level's DefeatBoss achievement unlocked its item.
	private Func<bool> ExpectBoss(int level, ItemType item)
	{
		Set(LevelManager.Instance, "PlayerLevel", level);
		new DefeatBoss(this.profile, "", "", item, level);
		bool boss_defeated = false;
		GameManager.Instance.GameEvent.AddListener((evt, msg) => boss_defeated |= evt == GameEventType.BOSS_DEFEATED);
		return () => boss_defeated && this.profile.IsInLoadoutInventory(item);
	}

	private int PlayerHealth { get { return this.player.Data.HealthProperties.Health.Value; } }

	[Fact]
	public void FarmerRoamsFollowsTheSeenPlayerAndHurtsItOnContact()
	{
		SetUp(7, 7, new Point(1, 1));
		Farmer farmer = Spawn<Farmer>(SpawnableType.FARMER, new Point(4, 4));
		int health = this.PlayerHealth;

		Until(() => StateOf(farmer) is FarmerFollow);
		Until(() => this.PlayerHealth == health - 1);
		KillAndCheckCounted(farmer);
	}

	[Fact]
	public void BoarChargesAlongTheLaneWhereItSeesThePlayer()
	{
		SetUp(9, 3, new Point(0, 1));
		Boar boar = Spawn<Boar>(SpawnableType.BOAR, new Point(5, 1));

		Until(() => boar.Movement != Enemy.MovementType.None);
		Assert.IsType<BoarCharge>(StateOf(boar));
		Assert.Equal(boar.chargeSpeed, boar.MovementSpeed);
		Until(() => StateOf(boar) is BoarIdle);
		Assert.Equal(new Point(5 - boar.blocksUntilStop, 1), boar.Tile);
		KillAndCheckCounted(boar);
	}

	[Fact]
	public void BanditShootsABulletFromItsMuzzleThatHurtsThePlayer()
	{
		SetUp(6, 1, new Point(0, 0));
		Bandit bandit = Spawn<Bandit>(SpawnableType.BANDIT, new Point(3, 0));
		int health = this.PlayerHealth;

		Until(() => !bandit.CanShoot);
		Assert.IsType<BanditShoot>(StateOf(bandit));
		Until(() => UnityEngine.Object.FindObjectOfType<Bullet>() != null);
		Until(() => this.PlayerHealth == health - 1);
		KillAndCheckCounted(bandit);
	}

	[Fact]
	public void BanditHoldsFireAtAPlayerInABuilding()
	{
		SetUp(6, 1, new Point(0, 0));
		LevelManager.Instance.CurrentRoom.SetTileType(0, 0, TileType.BUILDING);
		Bandit bandit = Spawn<Bandit>(SpawnableType.BANDIT, new Point(3, 0));
		StandIn.Step();
		// Seen in a building, as a building's own floor lets the bandit see the player there.
		bandit.GetComponent<BanditStateContext>().ForceState(new BanditShoot());
		for (float time = 0; time < 3f; time += 1f / 60f)
		{
			StandIn.Step();
			Assert.Null(UnityEngine.Object.FindObjectOfType<Bullet>());
		}
	}

	[Fact]
	public void ARoamingWolfThatSeesThePlayerStandsForItsDash()
	{
		SetUp(15, 1, new Point(0, 0));
		UnityEngine.Random.InitState(2);
		Wolf wolf = Spawn<Wolf>(SpawnableType.WOLF, new Point(10, 0));
		object state = null;
		Until(() =>
		{
			object last = state;
			state = StateOf(wolf);
			return last is WolfRoam && state is WolfDash;
		}, 30f);
		Assert.Equal(Enemy.MovementType.None, wolf.Movement);
	}

	[Fact]
	public void TurretBossFallsWhenItsPillarsBurnAndUnlocksItsAchievement()
	{
		SetUp(9, 9, new Point(4, 0), true);
		Func<bool> defeated = ExpectBoss(1, ItemType.AMMO_POUCH);
		TurretBoss boss = Spawn<TurretBoss>(SpawnableType.BOSSRANCH, new Point(4, 6));
		StandIn.Step();
		Assert.Equal(2, boss.basePartsCounter);

		foreach (TurretBossPillar pillar in boss.GetComponentsInChildren<TurretBossPillar>())
		{
			GameObject flame = new GameObject("Flame");
			flame.tag = "Flame";
			flame.AddComponent<BoxCollider>();
			flame.transform.position = pillar.transform.position;
		}
		CheckCounted(boss);
		Assert.True(defeated());
	}

	[Fact]
	public void EvilGoatOfABossRoomIsItsBoss()
	{
		SetUp(9, 9, new Point(4, 0), true);
		Func<bool> defeated = ExpectBoss(0, ItemType.SPURS);
		EvilGoat goat = Spawn<EvilGoat>(SpawnableType.BOSS_EVILGOAT, new Point(4, 6));
		StandIn.Step();
		KillAndCheckCounted(goat);
		Assert.True(defeated());
	}
}
