using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Utility.JSON;

/// <summary>
/// A view of the runtime editor. RuntimeEditor shows one view at a time on the Editor scene's grid
/// and opens and saves the view's file through Deserialize and Serialize. A view asks for another
/// view through onChangeView, with that view's type and a file to open (or null). Each view keeps
/// its own EditorState (open and save locations, plus whatever the view stores) in
/// persistentDataPath/&lt;type name&gt;.settings, beside the editor's own editor.settings.
/// </summary>
public abstract class EditorView : MonoBehaviour
{
	[Serializable]
	public class ChangeViewEvent : UnityEvent<Type, string>
	{
	}

	public ChangeViewEvent onChangeView = new ChangeViewEvent();

	protected EditorState State { get; private set; }

	/// <summary>
	/// Null until a file is opened or saved through this view.
	/// </summary>
	public string SaveFileName
	{
		get { return this.State.GetValue<string>("save_file_name"); }
	}

	private string StatePath
	{
		get { return Application.persistentDataPath + "/" + GetType().Name + ".settings"; }
	}

	public abstract void Activate(Grid grid);
	public abstract void Deactivate();
	public abstract Level GetLevelInstance();
	public abstract Room GetRoomInstance();
	public abstract void Deserialize(string json);
	public abstract string Serialize();

	/// <summary>
	/// Null at first, and the file dialog then starts in the working directory.
	/// </summary>
	public string GetOpenDirectory()
	{
		return this.State.GetValue<string>("open_directory");
	}
	public void SetOpenDirectory(string directory)
	{
		this.State.SetValue("open_directory", directory);
	}

	public string GetSaveDirectory()
	{
		return this.State.GetValue<string>("save_directory");
	}
	public void SetSavePath(string directory, string file_name)
	{
		this.State.SetValue("save_directory", directory);
		this.State.SetValue("save_file_name", file_name);
	}

	public virtual void LoadState()
	{
		if (File.Exists(this.StatePath))
		{
			JSONReader reader = new JSONReader();
			this.State = reader.Deserialize<EditorState>(File.ReadAllText(this.StatePath));
		}
		else
		{
			this.State = new EditorState();
		}
	}
	public virtual void SaveState()
	{
		// An empty state has nothing to keep, and EditorState writes only a table that exists.
		if (this.State.IsEmpty)
		{
			return;
		}
		JSONWriter writer = new JSONWriter(true);
		writer.Serialize(this.State);

		File.WriteAllText(this.StatePath, writer.Text);
	}
}
