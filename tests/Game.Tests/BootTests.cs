using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Utility.Audio;
using Utility.Persistence;
using Xunit;

// F1: boot from the first scene through the update notes to the main menu, on the host's scene table.
public class BootTests
{
	/// <summary>Errors and exceptions logged since the last Fresh.</summary>
	public static readonly List<string> Errors = new List<string>();

	private static string freshFolder;

	/// <summary>
	/// A fresh engine and game for every test: the game's singletons and caches cleared (static fields
	/// of value type, such as Explosive's directions, are kept), the shipped assets, the host's scenes,
	/// errors collected in Errors, and the persistent data in PERSISTENT_PATH or else in a new empty
	/// folder (the one made for the test before is removed). Returns that folder.
	/// </summary>
	public static string Fresh(string persistent_path = null)
	{
		StandIn.Reset();
		Errors.Clear();
		foreach (Type type in new[] { typeof(PersistenceManager), typeof(AudioManager), typeof(InControlSingleton), typeof(LevelManager), typeof(GameManager), typeof(Utility.Setting.SettingManager), typeof(AdventureData), typeof(ItemManager), typeof(SpawnableManager), typeof(PlayerDataAsset), typeof(RoomTechnique), typeof(LevelTechnique), typeof(BuildingFactory), typeof(RuntimeEditorManager), typeof(Bomb), typeof(Explosive), typeof(BombDetonator) })
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral && !field.IsInitOnly && !field.FieldType.IsValueType)
					field.SetValue(null, null);
		if (persistent_path == null)
		{
			if (freshFolder != null) Directory.Delete(freshFolder, true);
			persistent_path = freshFolder = Directory.CreateTempSubdirectory("fresh-").FullName;
		}
		StandIn.PersistentDataPath = persistent_path;
		StandIn.SceneBuilder = Scenes.Build;
		StandIn.LogHandler = (type, message) =>
		{
			if (type == LogType.Error || type == LogType.Exception) Errors.Add(message);
		};
		// The shipped assets, also when the build output lies outside the source tree.
		StandIn.ResourcesRoot = Path.GetFullPath(Path.Combine(SourceFolder(), "..", "..", "src", "Resources"));
		return persistent_path;
	}

	/// <summary>A fresh start of the game from its first scene.</summary>
	public static void Boot(string persistent_path = null)
	{
		Fresh(persistent_path);
		SceneManager.LoadScene(Scenes.First);
	}

	private static string SourceFolder([CallerFilePath] string path = "")
	{
		return Path.GetDirectoryName(path);
	}

	public static void Run(float seconds)
	{
		for (float time = 0f; time < seconds; time += 1f / 60f)
		{
			StandIn.Step();
		}
	}

	public static void Press(KeyCode key)
	{
		StandIn.Press(key);
		StandIn.Step();
		StandIn.Release(key);
	}

	/// <summary>Boot, the update notes after the splash, Submit, the title, any key opens the menu.</summary>
	private static void BootToMenu(string persistent_path)
	{
		Boot(persistent_path);
		Run(5f);
		Assert.Equal("EarlyAccessUpdatesScreen", SceneManager.GetActiveScene().name);
		Run(1f);
		Press(KeyCode.Space);
		Run(2f);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		GameObject press_start = GameObject.Find("PressStart");
		Assert.NotNull(press_start);
		Press(KeyCode.Return);
		Run(1f);
		Assert.False(press_start.activeSelf);
		Assert.True(UnityEngine.Object.FindObjectOfType<MainMenuPage>().isActiveAndEnabled);
		Assert.Equal("ADVENTURE", EventSystem.current.currentSelectedGameObject.name);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), source => source.isPlaying && source.clip != null && source.clip.name == "music_menu");
		Assert.Empty(Errors);
	}

	[Fact]
	public void BootsToTheMainMenuCreatingTheSettingsFile()
	{
		string folder = Fresh();
		Assert.Empty(Directory.GetFiles(folder, "*.settings"));
		BootToMenu(folder);
		Assert.Single(Directory.GetFiles(folder, "*.settings"));
		Assert.Equal(0.75f, PersistenceManager.Settings.MusicVolume);
		Assert.True(AudioManager.Instance.ItIsInitialized);
	}
}
