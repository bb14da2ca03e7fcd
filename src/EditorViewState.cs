using System;
using System.IO;

/// <summary>
/// Entry of RuntimeEditor's view back stack: which view was active and the file it had open, so
/// Escape can return to it.
/// </summary>
public class EditorViewState
{
	private Type viewType;

	/// <summary>
	/// The view's current save path, or null when it had no file.
	/// </summary>
	public string FilePath { get; private set; }

	public EditorViewState(EditorView view)
	{
		this.viewType = view.GetType();
		if (view.SaveFileName != null)
		{
			this.FilePath = view.GetSaveDirectory() + Path.DirectorySeparatorChar + view.SaveFileName;
		}
	}

	/// <summary>
	/// The view of the recorded type in the table, or null when the table has none.
	/// </summary>
	public EditorView GetView(EditorView[] view_table)
	{
		for (int i = 0; i < view_table.Length; i++)
		{
			if (view_table[i].GetType() == this.viewType)
			{
				return view_table[i];
			}
		}
		return null;
	}
}
