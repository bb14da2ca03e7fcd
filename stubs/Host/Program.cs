// Stand-in for the engine's player executable: sets the data folders, loads the first scene, runs the
// frame loop at 60 frames a second and presses the keys typed on standard input. Each line holds its
// keys for a frame (KeyCode names, e.g. "UpArrow Space"; "pad1:Action1" a control of the first pad;
// other words are Input Manager buttons; "click" the left mouse button), or "wait N" (N seconds pass),
// "pad" (a pad is plugged in), "unpad" (the last one is unplugged), "mouse X Y" (the pointer moves to pixel X, Y from the bottom left),
// "click LABEL" (a click on the UI control showing that text or named so, the newest if several: the
// stand-in casts no pointer rays at the UI), "type TEXT" (the selected input field's text becomes TEXT; with none
// selected, TEXT is the keyboard's typed text for a frame),
// or "quit". Ends when the game quits or the input ends. Arguments: the
// persistent data folder (default ./persistent), then optionally the scene to start in.
// Prints the log, each scene load and each change of the selected UI element.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	private const float FrameTime = 1f / 60f;
	private static GameObject selected;
	private static readonly List<InputDevice> pads = new List<InputDevice>();

	public static void Main(string[] args)
	{
		string persistent_path = Path.GetFullPath(args.Length > 0 ? args[0] : "persistent");
		Directory.CreateDirectory(persistent_path);
		StandIn.PersistentDataPath = persistent_path;
		// Data files are read from disk by the same paths as from Resources.
		StandIn.DataPath = StandIn.ResourcesRoot;
		StandIn.SceneBuilder = scene_name =>
		{
			Console.WriteLine("[scene] " + scene_name);
			Scenes.Build(scene_name);
		};
		SceneManager.LoadScene(args.Length > 1 ? args[1] : Scenes.First);
		Frame();

		string line;
		while (!StandIn.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] word_table = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (word_table.Length > 0 && word_table[0] == "quit")
			{
				break;
			}
			if (word_table.Length == 1 && word_table[0] == "pad")
			{
				pads.Add(new UnityInputDevice(pads.Count + 1));
				InputManager.AttachDevice(pads[pads.Count - 1]);
				continue;
			}
			if (word_table.Length == 1 && word_table[0] == "unpad" && pads.Count > 0)
			{
				InputManager.DetachDevice(pads[pads.Count - 1]);
				pads.RemoveAt(pads.Count - 1);
				continue;
			}
			if (word_table.Length == 3 && word_table[0] == "mouse")
			{
				StandIn.SetMousePosition(new Vector3(float.Parse(word_table[1], CultureInfo.InvariantCulture), float.Parse(word_table[2], CultureInfo.InvariantCulture), 0f));
				continue;
			}
			if (word_table.Length > 1 && word_table[0] == "click")
			{
				Click(string.Join(" ", word_table, 1, word_table.Length - 1));
				Frame();
				continue;
			}
			if (word_table.Length > 1 && word_table[0] == "type")
			{
				InputField field = selected == null ? null : selected.GetComponent<InputField>();
				string text = string.Join(" ", word_table, 1, word_table.Length - 1);
				if (field != null) field.text = text; else StandIn.TypeText(text);
				Frame();
				continue;
			}
			if (word_table.Length > 1 && word_table[0] == "wait")
			{
				for (float time = 0f; time < float.Parse(word_table[1], CultureInfo.InvariantCulture) && !StandIn.QuitRequested; time += FrameTime)
				{
					Frame();
				}
				continue;
			}
			// Held for one frame, then released for one, so the next line is a new press.
			Press(word_table, true);
			Frame();
			Press(word_table, false);
			Frame();
		}
		if (StandIn.QuitRequested)
		{
			Console.WriteLine("[quit]");
		}
		// The player destroys every object when it shuts down, so their OnDisable and OnDestroy run.
		StandIn.Reset();
	}

	private static void Frame()
	{
		StandIn.Step(FrameTime);
		GameObject now = EventSystem.current == null ? null : EventSystem.current.currentSelectedGameObject;
		if (now != selected)
		{
			selected = now;
			if (now != null) Console.WriteLine("[selected] " + now.name);
		}
	}

	/// <summary>Pointer down, up and click on the UI control, as the engine's input module sends them.</summary>
	private static void Click(string label)
	{
		Selectable target = null;
		foreach (Selectable selectable in UnityEngine.Object.FindObjectsOfType<Selectable>())
		{
			Text text = selectable.GetComponentInChildren<Text>();
			if (selectable.name == label || (text != null && text.text == label)) target = selectable;
		}
		if (target == null)
		{
			Console.WriteLine("[no control] " + label);
			return;
		}
		PointerEventData pointer = new PointerEventData(EventSystem.current);
		try
		{
			target.OnPointerDown(pointer);
			target.OnPointerUp(pointer);
			(target as IPointerClickHandler)?.OnPointerClick(pointer);
		}
		catch (Exception exception)
		{
			// The engine logs an exception in an event handler, and play goes on.
			Debug.LogError(exception);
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
			string[] pad_control = word.Split(':');
			if (pad_control.Length == 2 && pad_control[0].StartsWith("pad") && int.TryParse(pad_control[0].Substring(3), out int pad) && pad >= 1 && pad <= pads.Count)
			{
				pads[pad - 1].SetControl(Enum.Parse<InputControlType>(pad_control[1], true), down);
			}
			else if (word == "click")
			{
				StandIn.SetMouseButton(0, down);
			}
			else if (Enum.TryParse(word, true, out KeyCode key))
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
