using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// A1-A9: levels, rooms, buildings and the shop from the shipped data under src/Resources.
public class WorldTests
{
	private static string SourceFolder([CallerFilePath] string path = "")
	{
		return Path.GetDirectoryName(path);
	}

	/// <summary>The engine and the game's singletons and caches cleared; data read from Resources.</summary>
	private static void Reset()
	{
		StandIn.Reset();
		foreach (Type type in new[] { typeof(LevelManager), typeof(GameManager), typeof(SpawnableManager), typeof(BuildingFactory), typeof(ItemManager), typeof(AdventureData), typeof(RoomTechnique), typeof(LevelTechnique), typeof(Utility.Audio.AudioManager), typeof(Utility.Persistence.PersistenceManager) })
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
				if (!field.IsLiteral && !field.IsInitOnly && !field.FieldType.IsValueType)
					field.SetValue(null, null);
		StandIn.ResourcesRoot = Path.GetFullPath(Path.Combine(SourceFolder(), "..", "..", "src", "Resources"));
		StandIn.DataPath = StandIn.ResourcesRoot;
		StandIn.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
		FileHelper.ItReadsFromResources = true;
		SpawnableManager.Instance.Initialize("Prefab/Spawnables", "Items");
	}

	private static LevelInfo Info(LevelInfo.LevelType type, string path, int seed = 0)
	{
		return new LevelInfo { type = type, path = path, seed = seed, tileset = Resources.Load<Tileset>("Tileset/RanchTileset") };
	}

	/// <summary>Rooms reachable from the first room, by fewest doorways.</summary>
	private static Dictionary<Room, int> Distances(Level level)
	{
		var distance = new Dictionary<Room, int> { { level.FirstRoom, 0 } };
		var queue = new Queue<Room>(new[] { level.FirstRoom });
		while (queue.Count > 0)
		{
			Room room = queue.Dequeue();
			foreach (Room next in room.ConnectedRoomTable.Values)
				if (!distance.ContainsKey(next))
				{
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
		LevelManager.Instance.Initialize(Info(LevelInfo.LevelType.Procedural, "Levels/Ranch", 7));
		Assert.True(LevelManager.Instance.NextLevel());
		Level level = LevelManager.Instance.CurrentLevel;

		Assert.Equal(RoomType.Start, level.FirstRoom.TypeOfRoom);
		Assert.Same(level.FirstRoom, LevelManager.Instance.CurrentRoom);
		Dictionary<Room, int> distance = Distances(level);
		Assert.Equal(level.RoomTable.Count, distance.Count);
		Room boss = Assert.Single(level.RoomTable, room => room.TypeOfRoom == RoomType.Boss);
		Assert.True(boss.ItIsBossRoom);
		Assert.Equal(4, distance[boss]);
		Assert.Contains(level.RoomTable, room => room.TypeOfRoom == RoomType.Item);
		Assert.Contains(level.RoomTable, room => room.TypeOfRoom == RoomType.Building && room.ItHasBuilding);
		foreach (Room room in level.RoomTable)
		{
			string pool = room.TypeOfRoom == RoomType.Standard ? "standard/" : room.TypeOfRoom.ToString().ToLower();
			Assert.StartsWith("Levels/Ranch/rooms/" + pool, room.Path);
			Assert.All(room.ConnectionTable.Keys, tile => Assert.Equal(TileType.ROOM_CONNECTION, room.MainGrid.GetTileType(tile.x, tile.y)));
			Assert.NotNull(room.Tileset);
		}

		// The same seed gives the same level.
		LevelTechnique.ClearCache();
		LevelManager.Instance.LoadLevel(0);
		Assert.Equal(level.RoomTable.Select(room => room.Path), LevelManager.Instance.CurrentLevel.RoomTable.Select(room => room.Path));
	}

	[Fact]
	public void A2_HandMadeLevelAndSingleRoomLoadFromTheirFiles()
	{
		Reset();
		LevelManager.Instance.Initialize(Info(LevelInfo.LevelType.HandMade, "Levels/Outpost.json"), Info(LevelInfo.LevelType.Room, "Levels/Ranch/rooms/start/start.json"));
		LevelManager.Instance.NextLevel();
		List<Room> rooms = LevelManager.Instance.CurrentLevel.RoomTable;
		Assert.Equal(3, rooms.Count);
		Assert.Same(rooms[1], rooms[0].ConnectedRoomTable[Location.TOP]);
		Assert.Same(rooms[2], rooms[1].ConnectedRoomTable[Location.TOP]);
		Assert.True(rooms[2].ItIsBossRoom);

		// The start room's own tiles, as the file holds them, with its doorway carved at the top.
		LevelManager.Instance.NextLevel();
		Room start = LevelManager.Instance.CurrentRoom;
		Assert.Equal(11, start.Width);
		Assert.Equal(TileType.NONE, start.GetTileType(0, 0));
		Assert.Equal(TileType.WALL, start.GetTileType(1, 1));
		Assert.Equal(TileType.FLOOR, start.GetTileType(5, 3));
		Assert.Equal(TileType.INDESTRUCTIBLE, start.GetTileType(3, 5));
		Assert.Equal(TileType.DESTRUCTIBLE, start.GetTileType(5, 5));
		Assert.Equal(new Vector3(5, 0, 3), start.PlayerSpawnPosition);
	}

	[Fact]
	public void A3_RoomFromRandomAreasIsFloorClosedInByWalls()
	{
		Reset();
		UnityEngine.Random.InitState(3);
		Room room = RoomTechnique.Load("Levels/Ranch/rooms/standard/hard/areas.json").InstantiateRoom();
		room.AddConnection(null, Location.LEFT);
		room.AddConnection(null, Location.RIGHT);

		List<int> floor = Enumerable.Range(0, room.TileTable.Length).Where(i => room.TileTable[i] == TileType.FLOOR).ToList();
		Assert.NotEmpty(floor);
		Assert.Contains(TileType.WALL, room.TileTable);
		Assert.Equal(2, room.TileTable.Count(type => type == TileType.ROOM_CONNECTION));
		// No floor tile touches the outside, and all floor is one piece.
		var reached = new HashSet<int> { floor[0] };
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
		Assert.Equal(floor.Count, reached.Count);
		Assert.Single(room.SpawnerTable);
	}
}
