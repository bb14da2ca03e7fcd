// Stand-in for the engine's player executable: sets the data folders, loads the first scene, runs the
// frame loop at 60 frames a second and presses the keys typed on standard input. Each line is one
// frame's keys (KeyCode names, e.g. "UpArrow Space"; other words are Input Manager buttons), or
// "wait N" (N seconds pass), or "quit". Ends when the game quits or the input ends.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	private const float FrameTime = 1f / 60f;

	public static void Main(string[] args)
	{
		string persistent_path = Path.GetFullPath(args.Length > 0 ? args[0] : "persistent");
		Directory.CreateDirectory(persistent_path);
		StandIn.PersistentDataPath = persistent_path;
		// As the project's Assets folder: the folder that holds Resources.
		StandIn.DataPath = Path.GetDirectoryName(StandIn.ResourcesRoot);
		StandIn.SceneBuilder = scene_name =>
		{
			Console.WriteLine("[scene] " + scene_name);
			Scenes.Build(scene_name);
		};
		SceneManager.LoadScene(Scenes.First);
		StandIn.Step(FrameTime);

		string line;
		while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] word_table = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (word_table.Length > 0 && word_table[0] == "quit")
			{
				break;
			}
			if (word_table.Length > 1 && word_table[0] == "wait")
			{
				for (float time = 0f; time < float.Parse(word_table[1], CultureInfo.InvariantCulture) && !StandIn.QuitRequested; time += FrameTime)
				{
					StandIn.Step(FrameTime);
				}
				continue;
			}
			Press(word_table, true);
			StandIn.Step(FrameTime);
			Press(word_table, false);
		}
		if (StandIn.QuitRequested)
		{
			Console.WriteLine("[quit]");
		}
	}

	/// <summary>
	/// Return and keypad Enter also hold the Input Manager's "Submit" button and Escape its "Cancel",
	/// as in the engine's default input settings.
	/// </summary>
	private static void Press(string[] word_table, bool down)
	{
		foreach (string word in word_table)
		{
			if (Enum.TryParse(word, true, out KeyCode key))
			{
				if (down) StandIn.Press(key); else StandIn.Release(key);
				string button = key == KeyCode.Return || key == KeyCode.KeypadEnter ? "Submit" : key == KeyCode.Escape ? "Cancel" : null;
				if (button != null) StandIn.SetButton(button, down);
			}
			else
			{
				StandIn.SetButton(word, down);
			}
		}
	}
}
