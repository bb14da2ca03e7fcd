/*
 * Drives level loading, room building, doorways, buildings and the shop through xUnit facts, each
 * starting from Reset so singletons and caches begin empty and files are read from the Resources
 * tree. The helpers advance the engine one 1/60 s frame per StandIn.Step, hold or tap keys, and
 * poll a condition until it holds or ten simulated seconds pass. StartGame brings up audio,
 * persistence, the game manager and the level manager in that order, then starts the game and
 * waits for a Player. Facts read results through LevelManager.Instance and scene queries, and most
 * end by checking that the shared BootTests error list is still empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// A1-A9: levels, rooms, buildings and the shop from the shipped data under src/Resources.
public class WorldTests
{
	/// <summary>
	/// The list shared with BootTests; facts that play the scene assert it is empty at the end, so
	/// anything gathered into it during play fails them.
	/// </summary>
	private static List<string> errors = BootTests.Errors;

	/// <summary>The engine and the game's singletons and caches cleared; data read from Resources.</summary>
	private static void Reset()
	{
		BootTests.Fresh();
		StandIn.DataPath = StandIn.ResourcesRoot;
		FileHelper.ItReadsFromResources = true;
		// SpawnableManager is set up last, after the data path and the FileHelper flag already
		// point reads at Resources.
		SpawnableManager.Instance.Initialize("Prefab/Spawnables", "Items");
	}

	private static void Until(Func<bool> condition, float seconds = 10f)
	{
		// The condition is checked before each step, so one that already holds costs no frame;
		// with the default of 10 seconds the loop allows about 600 steps before the "timed out"
		// assertion fails.
		for (float time = 0f; !condition(); time += 1f / 60f)
		{
			Assert.True(time < seconds, "timed out");
			StandIn.Step();
		}
	}

	/// <summary>Holds the key until the player stands on the tile, then lets go.</summary>
	private static void Walk(Player player, KeyCode key, int x, int y)
	{
		StandIn.Press(key);
		// Stops on the first frame the player's tile equals the target, so overshooting cannot
		// happen while the key is held.
		Until(() => player.Tile == new Point(x, y));
		StandIn.Release(key);
		// One more frame after the release so the key-up is seen before the caller's next action.
		StandIn.Step();
	}

	/// <summary>
	/// A tap: the key is down for exactly one frame and up for the next.
	/// </summary>
	private static void Press(KeyCode key)
	{
		StandIn.Press(key);
		StandIn.Step();
		StandIn.Release(key);
		StandIn.Step();
	}

	/// <summary>
	/// Holds the key towards the room's doorway on that side until the player walks out of the
	/// camera's view there; the camera reports the exit and "Game" loads the next room.
	/// </summary>
	private static Player ExitThroughDoorway(Player player, Location side, KeyCode key)
	{
		// Single throws if the current room has no doorway on that side or more than one.
		Point doorway = LevelManager.Instance.CurrentRoom.ConnectionTable.Single(connection => connection.Value.location == side).Key;
		// A top or bottom doorway must share the player's column, a left or right one the player's
		// row; otherwise holding a single key would never reach it.
		Assert.True(side == Location.TOP || side == Location.BOTTOM ? doorway.x == player.Tile.x : doorway.y == player.Tile.y, "doorway straight ahead");
		StandIn.Press(key);
		// Loading the next room gives a new Player object, so this waits for a different instance
		// and returns it; callers must drop the old reference.
		Until(() => LevelManager.Instance.Player != null && LevelManager.Instance.Player != player);
		StandIn.Release(key);
		StandIn.Step();
		return LevelManager.Instance.Player;
	}

	/// <summary>An adventure over these levels, started as the menu starts it, on the host's scene table.</summary>
	private static Player StartGame(params string[] levels)
	{
		Reset();
		Utility.Audio.AudioManager.Instance.Initialize();
		Utility.Persistence.PersistenceManager.Initialize();
		GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());
		// Chapter numbers follow array position from 1, so two paths become chapters 1 and 2.
		LevelManager.Instance.Initialize(levels.Select((path, i) => { LevelInfo info = Info(path); info.chapterNumber = i + 1; return info; }).ToArray());
		GameManager.Instance.Start();
		Until(() => LevelManager.Instance.Player != null);
		StandIn.Step();
		return LevelManager.Instance.Player;
	}

	/// <summary>A chapter as the menu's table lists it: a room file, a hand-made level file or a procedural level folder.</summary>
	private static LevelInfo Info(string path)
	{
		// "/rooms/" is tested first, so "Levels/Ranch/rooms/start/start.json" is a Room despite
		// ending in .json, "Levels/Outpost.json" is HandMade and "Levels/Ranch" is Procedural.
		LevelInfo.LevelType type = path.Contains("/rooms/") ? LevelInfo.LevelType.Room : path.EndsWith(".json") ? LevelInfo.LevelType.HandMade : LevelInfo.LevelType.Procedural;
		// The fixed seed 7 makes every procedural level the same in every fact, which the room
		// counts and distances asserted below depend on.
		return new LevelInfo { type = type, path = path, seed = 7, tileset = Resources.Load<Tileset>("Tileset/RanchTileset") };
	}

	/// <summary>Rooms reachable from the first room, by fewest doorways.</summary>
	private static Dictionary<Room, int> Distances(Level level)
	{
		// Breadth-first search: a room is recorded the first time it is dequeued-from-neighbour,
		// which is by the fewest doorways; rooms that cannot be reached never get an entry.
		var distance = new Dictionary<Room, int> { { level.FirstRoom, 0 } };
		var queue = new Queue<Room>(new[] { level.FirstRoom });
		while (queue.Count > 0)
		{
			Room room = queue.Dequeue();
			foreach (Room next in room.ConnectedRoomTable.Values)
				if (!distance.ContainsKey(next))
				{
					// For example the start room is 0, its neighbours 1 and their unseen
					// neighbours 2.
					distance[next] = distance[room] + 1;
					queue.Enqueue(next);
				}
		}
		return distance;
	}

	[Fact]
	public void A1_SeededLevelHasAStartAPathToTheBossAndEveryRoomFromItsPool()
	{
		Reset();
		LevelManager.Instance.Initialize(Info("Levels/Ranch"));
		Assert.True(LevelManager.Instance.NextLevel());
		Level level = LevelManager.Instance.CurrentLevel;

		Assert.Equal(RoomType.Start, level.FirstRoom.TypeOfRoom);
		Assert.Same(level.FirstRoom, LevelManager.Instance.CurrentRoom);
		Dictionary<Room, int> distance = Distances(level);
		// Equal counts mean every room in the level is reachable from the start room.
		Assert.Equal(level.RoomTable.Count, distance.Count);
		Room boss = Assert.Single(level.RoomTable, room => room.TypeOfRoom == RoomType.Boss);
		Assert.True(boss.ItIsBossRoom);
		// With seed 7 the boss room lies exactly four doorways from the start.
		Assert.Equal(4, distance[boss]);
		Assert.Contains(level.RoomTable, room => room.TypeOfRoom == RoomType.Item);
		Assert.Contains(level.RoomTable, room => room.TypeOfRoom == RoomType.Building && room.ItHasBuilding);
		foreach (Room room in level.RoomTable)
		{
			// Standard rooms come from the "standard/" folder and its subfolders; any other type
			// uses its lowercased name, so Boss must come from "Levels/Ranch/rooms/boss".
			string pool = room.TypeOfRoom == RoomType.Standard ? "standard/" : room.TypeOfRoom.ToString().ToLower();
			Assert.StartsWith("Levels/Ranch/rooms/" + pool, room.Path);
			// Every connection key must sit on a ROOM_CONNECTION tile of the main grid.
			Assert.All(room.ConnectionTable.Keys, tile => Assert.Equal(TileType.ROOM_CONNECTION, room.MainGrid.GetTileType(tile.x, tile.y)));
			Assert.NotNull(room.Tileset);
		}

		// The same seed gives the same level.
		LevelTechnique.ClearCache();
		// After LevelTechnique.ClearCache, reloading chapter 0 must give the same room paths in
		// the same order.
		LevelManager.Instance.LoadLevel(0);
		Assert.Equal(level.RoomTable.Select(room => room.Path), LevelManager.Instance.CurrentLevel.RoomTable.Select(room => room.Path));
	}

	[Fact]
	public void A2_HandMadeLevelAndSingleRoomLoadFromTheirFiles()
	{
		Reset();
		// Two chapters; each NextLevel call moves to the following one.
		LevelManager.Instance.Initialize(Info("Levels/Outpost.json"), Info("Levels/Ranch/rooms/start/start.json"));
		LevelManager.Instance.NextLevel();
		List<Room> rooms = LevelManager.Instance.CurrentLevel.RoomTable;
		// Outpost.json chains its three rooms upward, each joined to the next through its TOP
		// side.
		Assert.Equal(3, rooms.Count);
		Assert.Same(rooms[1], rooms[0].ConnectedRoomTable[Location.TOP]);
		Assert.Same(rooms[2], rooms[1].ConnectedRoomTable[Location.TOP]);
		Assert.True(rooms[2].ItIsBossRoom);
		// The second level's boss is the rancher that the game names for it.
		Assert.Equal(SpawnableType.BOSSRANCH, ((SpawnSingle)rooms[2].SpawnerTable.Single()).Type);

		// A single room as a level: the start room's own tiles, as its file holds them.
		LevelManager.Instance.NextLevel();
		// One probe per tile type, all at coordinates taken from the start room's file.
		Room start = LevelManager.Instance.CurrentRoom;
		Assert.Equal(27, start.Width);
		Assert.Equal(TileType.NONE, start.GetTileType(2, 2));
		Assert.Equal(TileType.WALL, start.GetTileType(3, 3));
		Assert.Equal(TileType.FLOOR, start.GetTileType(13, 5));
		Assert.Equal(TileType.INDESTRUCTIBLE, start.GetTileType(11, 7));
		Assert.Equal(TileType.DESTRUCTIBLE, start.GetTileType(13, 7));
		// The spawn position maps tile (13, 5) to x and z with y at 0, the floor tile probed
		// above.
		Assert.Equal(new Vector3(13, 0, 5), start.PlayerSpawnPosition);
	}

	[Fact]
	public void A3_RoomFromRandomAreasIsFloorClosedInByWalls()
	{
		Reset();
		// Seeding Unity's random generator makes areas.json produce the same room on every run.
		UnityEngine.Random.InitState(3);
		Room room = RoomTechnique.Load("Levels/Ranch/rooms/standard/hard/areas.json").InstantiateRoom();
		// Two connections with no room attached, which must yield exactly two ROOM_CONNECTION
		// tiles.
		room.AddConnection(null, Location.LEFT);
		room.AddConnection(null, Location.RIGHT);

		// TileTable is flat, so ±1 are horizontal neighbours and ±Width vertical ones in the
		// search below.
		List<int> floor = Enumerable.Range(0, room.TileTable.Length).Where(i => room.TileTable[i] == TileType.FLOOR).ToList();
		Assert.NotEmpty(floor);
		Assert.Contains(TileType.WALL, room.TileTable);
		Assert.Equal(2, room.TileTable.Count(type => type == TileType.ROOM_CONNECTION));
		// No floor tile touches the outside, and all floor is one piece.
		var reached = new HashSet<int> { floor[0] };
		// Flood fill from the first floor tile: every neighbour it touches must not be NONE, which
		// proves the floor is closed in.
		var stack = new Stack<int>(reached);
		while (stack.Count > 0)
		{
			int i = stack.Pop();
			foreach (int next in new[] { i - 1, i + 1, i - room.Width, i + room.Width })
			{
				Assert.NotEqual(TileType.NONE, room.TileTable[next]);
				if (room.TileTable[next] == TileType.FLOOR && reached.Add(next))
					stack.Push(next);
			}
		}
		// Reaching every floor tile from one start means the floor is a single connected piece.
		Assert.Equal(floor.Count, reached.Count);
		Assert.Single(room.SpawnerTable);
	}

	[Fact]
	public void A4_GameSceneBuildsTheRoomAndSpawnsThePlayer()
	{
		Player player = StartGame("Levels/Ranch");
		Room room = LevelManager.Instance.CurrentRoom;

		Assert.Equal(RoomType.Start, room.TypeOfRoom);
		// The player stands at the start room's spawn position checked in A2.
		Assert.Equal(new Vector3(13, 0, 5), player.transform.position);
		Assert.Same(room, player.Room);
		// Tile instances are named "[x, y] " followed by the prefab clone's name.
		Assert.Equal("[11, 7] Block(Clone)", room.GetTileInstance(11, 7).name);
		Assert.NotNull(room.GetTileInstance(3, 3));
		Assert.NotNull(room.FloorGrid.GetTileSpawner(13, 5).Instance);
		// The minimap follows the live player's transform.
		Assert.Same(player.transform, UnityEngine.Object.FindObjectOfType<Minimap>().Player);
		Assert.Empty(errors);
	}

	[Fact]
	public void A5_LeavingThroughADoorwayLoadsTheNeighbourAtTheMatchingEntrance()
	{
		Player player = StartGame("Levels/Ranch");
		Room start = LevelManager.Instance.CurrentRoom;
		Room below = start.ConnectedRoomTable[Location.BOTTOM];

		player = ExitThroughDoorway(player, Location.BOTTOM, KeyCode.DownArrow);
		Assert.Same(below, LevelManager.Instance.CurrentRoom);
		Assert.Same(start, LevelManager.Instance.PreviousRoom);
		// The player comes in down the top passage, on its first tile in the camera's view.
		KeyValuePair<Point, Room.Connection> entrance = below.ConnectionTable.Single(connection => connection.Value.room == start);
		Assert.Equal(Location.TOP, entrance.Value.location);
		// The entrance key is the doorway tile itself; the player arrives one tile further in,
		// towards lower y, which is the direction DownArrow walks.
		Assert.Equal(entrance.Key + new Point(0, -1), player.Tile);
		Assert.False(LevelManager.Instance.Camera.IsTileInView(entrance.Key));
		Assert.True(LevelManager.Instance.Camera.IsTileInView(player.Tile));

		// One step into the room with its farmer alive closes the passage behind the player; the
		// farmer's death opens it again.
		Point passage = player.Tile;
		// Follows the PATH tiles down to the last one, so the walk below steps one tile past the
		// passage into the room.
		while (below.GetTileType(passage + new Point(0, -1)) == TileType.PATH)
			passage += new Point(0, -1);
		Walk(player, KeyCode.DownArrow, passage.x, passage.y - 1);
		// While the farmer lives, the passage tile turns to WALL behind the player.
		Until(() => below.GetTileType(passage) == TileType.WALL);
		Enemy farmer = UnityEngine.Object.FindObjectOfType<Farmer>();
		// Damage equal to maximum health kills the farmer at once.
		farmer.GetDamage(player, farmer.maxHealth);
		Until(() => below.GetTileType(passage) == TileType.PATH);

		// Back up the passage and out: the start room again.
		ExitThroughDoorway(player, Location.TOP, KeyCode.UpArrow);
		Assert.Same(start, LevelManager.Instance.CurrentRoom);
		Assert.Empty(errors);
	}

	[Fact]
	public void A6_TheBossRoomsExitLeadsToTheNextLevel()
	{
		// Two chapters: the boss room alone, then Outpost.
		Player player = StartGame("Levels/Ranch/rooms/boss/boss.json", "Levels/Outpost.json");
		Enemy boss = UnityEngine.Object.FindObjectOfType<EvilGoat>();
		boss.GetDamage(player, boss.maxHealth);
		LevelExit exit = null;
		// The assignment inside the lambda keeps the LevelExit once it appears.
		Until(() => (exit = UnityEngine.Object.FindObjectOfType<LevelExit>()) != null);
		StandIn.Step();

		// A bomb dropped on the exit ends the level.
		if (exit.Tile.x != player.Tile.x)
			Walk(player, exit.Tile.x < player.Tile.x ? KeyCode.LeftArrow : KeyCode.RightArrow, exit.Tile.x, player.Tile.y);
		// The exit is reached by walking up its column.
		Walk(player, KeyCode.UpArrow, exit.Tile.x, exit.Tile.y);
		Press(KeyCode.Space);
		Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "IntermissionScreen");
		// PlayerLevel counts one finished level, and Outpost's three rooms are loaded for the
		// next.
		Assert.Equal(1, LevelManager.Instance.PlayerLevel);
		Assert.Equal(3, LevelManager.Instance.CurrentLevel.RoomTable.Count);
		Assert.Empty(errors);
	}

	[Fact]
	public void A7_AKeyOpensTheLockedDoorOfTheHouse()
	{
		Player player = StartGame("Levels/Ranch/rooms/building/building.json");
		Room room = LevelManager.Instance.CurrentRoom;

		// The key lies on the way to the door.
		Walk(player, KeyCode.RightArrow, 15, 4);
		// Walking over the key on the way raises the key count to one.
		Assert.Equal(1, (int)AdventureData.Instance.Keys);
		Assert.Equal(TileType.DOOR_CLOSED, room.GetTileType(15, 5));
		// D spends the key on the door at (15, 5); the count drops in that frame while the door
		// takes more frames to open.
		Press(KeyCode.D);
		Assert.Equal(0, (int)AdventureData.Instance.Keys);
		Until(() => room.GetTileType(15, 5) == TileType.DOOR_OPEN);

		Walk(player, KeyCode.UpArrow, 15, 6);
		// Stepping inside the house activates its current storey.
		Assert.Equal(Storey.StoreyState.ACTIVATED, ((StoreyedBuilding)room.buildingTable[1]).CurrentStorey.State);
		Assert.Empty(errors);
	}

	[Fact]
	public void TheDemoEndsAtTheLevelExitDoorOfTheThirdLevelAndSubmitGoesToTheMenu()
	{
		Player player = StartGame("Levels/Ranch/rooms/building/building.json");
		// Set by reflection, PlayerLevel 2 is the third level named in this fact.
		typeof(LevelManager).GetProperty("PlayerLevel").SetValue(LevelManager.Instance, 2);
		object storey = ((StoreyedBuilding)LevelManager.Instance.CurrentRoom.buildingTable[1]).CurrentStorey;
		// The first door of the storey's private doorTable is made a level exit.
		object door = ((System.Collections.IList)typeof(Storey).GetField("doorTable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(storey))[0];
		typeof(Door).GetField("isLevelExit", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(door, true);

		Walk(player, KeyCode.RightArrow, 15, 4);
		Press(KeyCode.D);
		Until(() => UnityEngine.Object.FindObjectOfType<DemoEndScreen>() != null);
		// The demo end screen appears inside the Game scene rather than as a scene change.
		Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		// Space is tapped on every poll until the MainMenu scene is active.
		Until(() => { Press(KeyCode.Space); return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu"; });
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	[Fact]
	public void A8_BuyingInTheShopSpendsGoldAndEquipsTheItem()
	{
		Player player = StartGame("Levels/Ranch/rooms/building/building.json");
		AdventureData.Instance.Gold.Value = 500;

		// Left to column 8, then up to (8, 8) inside the shop.
		Walk(player, KeyCode.LeftArrow, 8, 4);
		Walk(player, KeyCode.UpArrow, 8, 8);
		Assert.True(player.IsInShop);
		// Exactly one BuyItem in the scene must carry an item.
		BuyItem offer = UnityEngine.Object.FindObjectsOfType<BuyItem>().Single(buy_item => buy_item.Item != null);
		Item item = offer.Item;
		int price = offer.Price;
		Press(KeyCode.Space);

		Assert.True(price > 0);
		// Gold drops by exactly the listed price from 500.
		Assert.Equal(500 - price, (int)AdventureData.Instance.Gold);
		// The bought item becomes the player's special item.
		Assert.Equal(item.Type, player.Data.Special.Item.Type);
		Assert.Empty(errors);
	}

	[Fact]
	public void A9_MinimapMarksTheVisitedRooms()
	{
		Player player = StartGame("Levels/Ranch");
		Room start = LevelManager.Instance.CurrentRoom;
		player = ExitThroughDoorway(player, Location.BOTTOM, KeyCode.DownArrow);
		Minimap minimap = UnityEngine.Object.FindObjectOfType<Minimap>();
		List<Room> rooms = LevelManager.Instance.CurrentLevel.RoomTable;

		// Leaving the start room marks it Explored.
		Assert.Equal(RoomState.Explored, start.State);
		// One room marker per room not Undiscovered; icons only for Discovered rooms other than
		// the current one.
		Assert.Equal(rooms.Count(room => room.State != RoomState.Undiscovered), minimap.roomContainer.childCount);
		Assert.Equal(rooms.Count(room => room.State == RoomState.Discovered && room != LevelManager.Instance.CurrentRoom), minimap.iconContainer.childCount);
		// The room map's size is 32 by 32 units scaled by the minimap's scale.
		Assert.Equal(new Vector2(32, 32) * minimap.scale, minimap.roomMap.rectTransform.sizeDelta);
		Assert.Empty(errors);
	}
}
