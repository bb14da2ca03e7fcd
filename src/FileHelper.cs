using System.IO;
using UnityEngine;

/// <summary>
/// Reads the game's JSON data (levels, level presets, rooms, buildings). With
/// ItReadsFromResources it reads TextAssets through Resources, by the path without its
/// extension; otherwise files, relative paths being taken from Application.dataPath.
/// </summary>
public static class FileHelper
{
	public static bool ItReadsFromResources { get; set; }

	public static string ConcatenatePath(params string[] parts)
	{
		return Path.Combine(parts);
	}

	/// <summary>
	/// An absolute path, such as one listed from a pool's folder, stays as it is.
	/// </summary>
	public static string GetFullPath(string path)
	{
		return Path.GetFullPath(Path.Combine(Application.dataPath, path));
	}

	public static string ReadJSON(string path)
	{
		if (ItReadsFromResources)
		{
			return Resources.Load<TextAsset>(GetResourcePath(path)).text;
		}

		return File.ReadAllText(GetFullPath(path));
	}

	/// <summary>
	/// Picks one of the JSON texts in the directory at random.
	/// </summary>
	public static string ReadRandomJSON(string directory)
	{
		if (ItReadsFromResources)
		{
			TextAsset[] asset_table = Resources.LoadAll<TextAsset>(GetResourcePath(directory));
			return asset_table[Random.Range(0, asset_table.Length)].text;
		}

		string[] path_table = Directory.GetFiles(GetFullPath(directory), "*.json");
		return File.ReadAllText(path_table[Random.Range(0, path_table.Length)]);
	}

	public static string ReadBuildingText(string path)
	{
		return ReadJSON(path);
	}

	private static string GetResourcePath(string path)
	{
		return Path.ChangeExtension(path, null).Replace('\\', '/');
	}
}
