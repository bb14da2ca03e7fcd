using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Utility.Audio;
using Utility.Persistence;
using Xunit;

// P9/P10: one enemy of each family on the engine stand-in, in a floor room with the player: the
// state its attack rests on, and its death counted by LevelManager (room cleared).
public class EnemyTests
{
	private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	private Player player;
	private Profile profile;
	private bool roomCleared;
	private List<string> errors = new List<string>();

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

	private static string SourceFolder([System.Runtime.CompilerServices.CallerFilePath] string path = "")
	{
		return System.IO.Path.GetDirectoryName(path);
	}

	private static Item Item(ItemType type)
	{
		return new PropertyModifier { itemType = new StringSerializedItemType { Value = type } };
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
		StandIn.Reset();
		StandIn.LogHandler = (type, message) => { if (type == LogType.Error || type == LogType.Exception) this.errors.Add(message); };
		StandIn.PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "EnemyTests");
		StandIn.ResourcesRoot = System.IO.Path.GetFullPath(System.IO.Path.Combine(SourceFolder(), "..", "..", "src", "Resources"));
		foreach (Type type in new[] { typeof(LevelManager), typeof(GameManager), typeof(AudioManager), typeof(AdventureData), typeof(ItemManager), typeof(PersistenceManager) })
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
				if (!field.IsInitOnly)
					field.SetValue(null, null);
		PersistenceManager.LoadProfile(true);
		this.profile = PersistenceManager.Profile;
		this.profile.SetLoadout(new List<ItemType>());
		AudioManager.Instance.Initialize();
		Set(GameManager.Instance, "GameEvent", new GameEvent());
		// The adventure's own manager, but in a boss room: its GAME_FINISHED opens the end screen.
		if (!boss_room)
			Set(GameManager.Instance, "internalManager", new AdventureManager());
		// The items these tests use: the boss's heart and the achievements'.
		ItemManager items = (ItemManager)Activator.CreateInstance(typeof(ItemManager), true);
		Set(items, "itemTable", new Item[] { Item(ItemType.HEALTH_RESTORE), Item(ItemType.AMMO_POUCH), Item(ItemType.SPURS) });
		Set(typeof(ItemManager), "instance", items);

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

	// An enemy as its prefab holds it: sprite, health canvas, animator with one clip per state,
	// built inactive so that every field is set before Awake.
	private static T Build<T>(Point tile, params string[] states) where T : Enemy
	{
		GameObject root = new GameObject(typeof(T).Name);
		root.SetActive(false);
		root.transform.position = new Vector3(tile.x, 0, tile.y);
		new GameObject("Sprite").AddComponent<SpriteRenderer>().transform.SetParent(root.transform);
		new GameObject("Health").AddComponent<Canvas>().transform.SetParent(root.transform);

		List<AnimationClip> clips = new List<AnimationClip>();
		foreach (string state in states)
			foreach (string side in new[] { "", "Side", "Up", "Down" })
				clips.Add(new AnimationClip { name = typeof(T).Name + state + side, length = 0.2f });
		root.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = clips.ToArray() };
		root.AddComponent<SimpleAnimatorController>();

		T enemy = root.AddComponent<T>();
		enemy.enemyName = typeof(T).Name;
		enemy.maxHealth = 2;
		enemy.viewRange = 6;
		enemy.speed = 3;
		enemy.minTilesToWalk = 1;
		enemy.maxTilesToWalk = 3;
		enemy.spotDuration = 0.2f;
		return enemy;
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
		Assert.Empty(this.errors);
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
		Farmer farmer = Build<Farmer>(new Point(4, 4), "Idle", "Walk", "Die");
		farmer.playerCollisionDistance = 0.5f;
		farmer.damageOnCollision = 1;
		farmer.timeBetweenHits = 5;
		farmer.gameObject.SetActive(true);
		int health = this.PlayerHealth;

		Until(() => StateOf(farmer) is FarmerFollow);
		Until(() => this.PlayerHealth == health - 1);
		KillAndCheckCounted(farmer);
	}

	[Fact]
	public void BoarChargesAlongTheLaneWhereItSeesThePlayer()
	{
		SetUp(9, 3, new Point(0, 1));
		Boar boar = Build<Boar>(new Point(6, 1), "Idle", "Charge", "Die");
		boar.chargeSpeed = 8;
		boar.blocksUntilStop = 4;
		boar.gameObject.SetActive(true);

		Until(() => boar.Movement != Enemy.MovementType.None);
		Assert.IsType<BoarCharge>(StateOf(boar));
		Assert.Equal(8, boar.MovementSpeed);
		Until(() => StateOf(boar) is BoarIdle);
		Assert.Equal(new Point(2, 1), boar.Tile);
		KillAndCheckCounted(boar);
	}

	[Fact]
	public void BanditShootsABulletFromItsMuzzleThatHurtsThePlayer()
	{
		SetUp(9, 1, new Point(0, 0));
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		Bullet bullet = new GameObject("Bullet").AddComponent<Bullet>();
		bullet.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
		bullet.speed = 6;
		bullet.transform.SetParent(prefabs.transform);

		Bandit bandit = Build<Bandit>(new Point(5, 0), "Idle", "IdleSpit", "Walk", "ShootStart", "ShootEnd", "ShootAbort", "Die");
		bandit.bulletPrefab = bullet;
		bandit.muzzle = bandit.transform;
		bandit.shotCooldown = 0.5f;
		bandit.gameObject.SetActive(true);
		int health = this.PlayerHealth;

		Until(() => !bandit.CanShoot);
		Assert.IsType<BanditShoot>(StateOf(bandit));
		Until(() => UnityEngine.Object.FindObjectOfType<Bullet>() != null);
		Until(() => this.PlayerHealth == health - 1);
		KillAndCheckCounted(bandit);
	}

	[Fact]
	public void TurretBossFallsWhenItsPillarsBurnAndUnlocksItsAchievement()
	{
		SetUp(9, 9, new Point(4, 0), true);
		Func<bool> defeated = ExpectBoss(1, ItemType.AMMO_POUCH);

		TurretBoss boss = Build<TurretBoss>(new Point(4, 6), "Idle", "Die");
		GameObject pillars = new GameObject("Base");
		pillars.transform.SetParent(boss.transform);
		foreach (int x in new[] { 3, 5 })
		{
			GameObject pillar = new GameObject("Pillar");
			pillar.AddComponent<MeshRenderer>();
			pillar.AddComponent<BoxCollider>();
			pillar.AddComponent<TurretBossPillar>();
			pillar.transform.SetParent(pillars.transform);
			pillar.transform.position = new Vector3(x, 0, 6);
		}
		boss.gameObject.SetActive(true);
		StandIn.Step();
		Assert.Equal(2, boss.basePartsCounter);

		foreach (int x in new[] { 3, 5 })
		{
			GameObject flame = new GameObject("Flame");
			flame.tag = "Flame";
			flame.AddComponent<BoxCollider>();
			flame.transform.position = new Vector3(x, 0, 6);
		}
		CheckCounted(boss);
		Assert.True(defeated());
	}

	[Fact]
	public void EvilGoatOfABossRoomIsItsBoss()
	{
		SetUp(9, 9, new Point(4, 0), true);
		Func<bool> defeated = ExpectBoss(0, ItemType.SPURS);
		EvilGoat goat = Build<EvilGoat>(new Point(4, 6), "Idle", "Walk", "Charge", "Headbutt", "Die");
		goat.gameObject.SetActive(true);
		StandIn.Step();
		KillAndCheckCounted(goat);
		Assert.True(defeated());
	}
}
