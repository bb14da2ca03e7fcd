/*
 * Round-trips game data through JSONWriter and JSONReader. The cases are a room set piece wrapped
 * with its class, a room file in an older form, a level whose rooms are loaded by path and linked
 * to each other, a level preset read from a data folder, and SettingManager files. Round trips are
 * checked by writing the result again and comparing the text, so a field lost or changed shows up
 * as a difference. MakeRoom builds the shared 9x9 room, and TempDir gives each test its own folder
 * under the system temp path.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Utility.JSON;
using Utility.Setting;
using Xunit;

// The game's own JSON layer: rooms, levels, presets and settings written and read back.
public class JsonTests
{
	private static string Write(object obj, bool pretty = false)
	{
		// The pretty flag chooses indented output; both writes in a comparison use the same flag.
		var writer = new JSONWriter(pretty);
		writer.Serialize(obj);
		return writer.Text;
	}

	private static Room MakeRoom(bool locks)
	{
		var tiles = new TileType[9 * 9];
		for (int i = 0; i < tiles.Length; i++)
		{
			// Index i is row i / 9 and column i % 9; rows and columns 2 to 6 are FLOOR, a 5x5
			// middle block, and the rest is NONE. For example, i = 20 is row 2, column 2, a floor
			// tile that is turned into WALL below.
			tiles[i] = (i % 9 >= 2 && i % 9 <= 6 && i / 9 >= 2 && i / 9 <= 6) ? TileType.FLOOR : TileType.NONE;
		}
		tiles[20] = TileType.WALL;
		var room = new Room(tiles, 9, 9, 2, new Dictionary<Location, Point> { { Location.BOTTOM, new Point(4, 0) } });
		room.AddPlayerSpawnPoint(2, 2);
		room.AddSpawner(new SpawnSingle((SpawnableType)1, new Point(3, 3)));
		room.ItLocks = locks;
		return room;
	}

	private static string TempDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		return dir;
	}

	[Fact]
	public void RoomSetPieceKeepsItsClassTilesAndSpawners()
	{
		var piece = new RoomSetPiece(MakeRoom(true), new GridGenerator(false, true, new Vector2(0.25f, 0.5f)));
		// The wrapper stores the class name beside the instance, as the type and instance keys of
		// the old JSON show, so the reader can build a RoomSetPiece where a RoomTechnique is
		// declared.
		string json = Write(new JSONSerializableBase<RoomTechnique>(piece));

		var back = new JSONReader().Deserialize<JSONSerializableBase<RoomTechnique>>(json).Instance as RoomSetPiece;

		Assert.NotNull(back);
		// Writing the read object again must give identical text.
		Assert.Equal(json, Write(new JSONSerializableBase<RoomTechnique>(back)));
		Assert.IsType<SpawnSingle>(back.Room.SpawnerTable[0]);
		Assert.Equal(TileType.WALL, back.Room.TileTable[20]);
		Assert.True(back.Room.ItLocks);
	}

	[Fact]
	public void OldRoomFileIsConverted()
	{
		// Entry 1 of tileTable is a number rather than a name, and the file has no
		// itIsRefactoredRoom key.
		string old_json = "{\"type\":\"RoomSetPiece\",\"instance\":{\"room\":{\"padding\":1,\"defaultPlayerSpawnPoint\":{\"x\":1,\"y\":0},\"tileTable\":[\"WALL\",2,\"FLOOR\",\"FLOOR\"],\"width\":2,\"height\":2,\"spawnerTable\":[]}}}";

		var old = (RoomSetPiece)new JSONReader().Deserialize<JSONSerializableBase<RoomTechnique>>(old_json).Instance;

		Assert.Equal(TileType.FLOOR, old.Room.TileTable[1]);
		// Writing the converted room again marks it with itIsRefactoredRoom true.
		Assert.Contains("\"itIsRefactoredRoom\":true", Write(new JSONSerializableBase<RoomTechnique>(old)));
	}

	[Fact]
	public void LevelKeepsRoomsConnectionsAndItemRanges()
	{
		// Each room is registered under a path from its JSON and then loaded by that path alone,
		// so the level can write rooms by path, as the RoomTable Path check confirms.
		RoomTechnique.Load("rooms/a", Write(new JSONSerializableBase<RoomTechnique>(new RoomSetPiece(MakeRoom(true), null))));
		RoomTechnique.Load("rooms/b", Write(new JSONSerializableBase<RoomTechnique>(new RoomSetPiece(MakeRoom(false), null))));
		Room a = RoomTechnique.Load("rooms/a").InstantiateRoom();
		Room b = RoomTechnique.Load("rooms/b").InstantiateRoom();
		// Connections are made in both directions; after reading, TOP of a must be the very object
		// in the level's second slot, not a copy.
		a.AddConnection(b, Location.TOP);
		b.AddConnection(a, Location.BOTTOM);
		var level = new Level(new List<Room> { a, b }, new Point(1, 3), new[] { new Level.ItemRange(ItemType.HEALTH_UP, new Point(0, 2)) });
		string json = Write(level, true);

		var back = new JSONReader().Deserialize<Level>(json);

		Assert.Equal(json, Write(back, true));
		Assert.Equal("rooms/a", back.RoomTable[0].Path);
		Assert.Same(back.RoomTable[1], back.RoomTable[0].ConnectedRoomTable[Location.TOP]);
		Assert.Equal(ItemType.HEALTH_UP, back.ItemRangeTable[0].itemType);
	}

	[Fact]
	public void LevelPresetOnDiskComesBackAsItsClass()
	{
		var preset = new LevelSetPiece(new Point(5, 8), new Point(1, 2), new Point(0, 1), new Point(3, 4), new Point(2, 2), new Point(0, 1), true, "ranch", 0.5f);
		string data = TempDir();
		Directory.CreateDirectory(Path.Combine(data, "Levels", "test", "presets"));
		// The preset is written under Levels/test/presets, and reading is pointed at the data
		// folder and away from Resources, so Load must find it on disk.
		File.WriteAllText(Path.Combine(data, "Levels", "test", "presets", "p1.json"), Write(new JSONSerializableBase<LevelTechnique>(preset)));
		StandIn.DataPath = data;
		FileHelper.ItReadsFromResources = false;

		// Load is given the level folder, not the file name.
		var back = LevelTechnique.Load("Levels/test") as LevelSetPiece;

		Assert.NotNull(back);
		Assert.Equal("ranch", back.level);
		Assert.Equal(0.5f, back.connectionChance);
	}

	[Fact]
	public void SettingManagerSavesAndReadsBack()
	{
		string path = Path.Combine(TempDir(), "test.settings");
		SettingManager.Instance.Initialize(path);
		SettingManager.Instance.SetSetting(new Setting("music", "0.5"));
		var mode = new Setting("mode", null);
		// The mode setting starts with no value and is then set from a bool.
		mode.SetValue(true);
		SettingManager.Instance.SetSetting(mode);
		SettingManager.Instance.Save();
		// This is set after Save, so it must not survive reading the file again.
		SettingManager.Instance.SetSetting(new Setting("unsaved", "x"));

		SettingManager.Instance.Initialize(path);

		Setting unsaved;
		Assert.Equal(0.5f, SettingManager.Instance.GetSetting("music").GetValueAsFloat());
		Assert.True(SettingManager.Instance.GetSetting("mode").GetValueAsBool());
		Assert.False(SettingManager.Instance.TryGetSetting("unsaved", out unsaved));
	}
}
