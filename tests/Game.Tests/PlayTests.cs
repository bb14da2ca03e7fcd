using System;
using System.Collections.Generic;
using System.IO;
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
		StandIn.LogHandler = (type, message) => { if (type == LogType.Error || type == LogType.Exception) this.errors.Add(message); };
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
}
