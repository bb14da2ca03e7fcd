/*
 * Loads level techniques by path, caches them, and instantiates levels through the subclass's
 * InternalInstantiateLevel. A path with no file name or no extension counts as a folder and yields
 * a preset chosen at random from its presets subfolder. Any other path becomes a LevelHandMade for
 * that file.
 */
using UnityEngine;
using System.IO;
using Utility.JSON;
using Utility.IO;

public abstract class LevelTechnique {
	private static System.Collections.Generic.Dictionary<string, LevelTechnique> techniqueCache;

	public string Path { get; set; }

	protected LevelTechnique() { }
	
	#region Public Interface
	/// <summary>
	/// Instantiates the level.
	/// </summary>
	/// <returns>
	/// The level instance
	/// </returns>
	public Level InstantiateLevel(int seed) {
		Level level = InternalInstantiateLevel(seed);

		return level;
	}
	
	public static LevelTechnique Load(string path) {

		// The cache is keyed by the path after this conversion.
		path = PathHelper.GetRelativePath(path);
		// Use cached technique if possible
		if(techniqueCache != null && techniqueCache.ContainsKey(path)) return techniqueCache[path];
		
		LevelTechnique level_technique;

		// Is the path a directory?
		if(System.IO.Path.GetFileName(path).Length == 0 || System.IO.Path.GetExtension(path).Length == 0) {
			
			// Select random level preset
			JSONReader reader = new JSONReader();
            // For example, "Levels/Forest" has no extension, so a random JSON under
            // "Levels/Forest/presets" is read. Because the result is cached, later loads of that
            // path reuse the same preset until ClearCache.
            level_technique = reader.Deserialize<JSONSerializableBase<LevelTechnique>>(FileHelper.ReadRandomJSON(FileHelper.ConcatenatePath(path, "presets"))).Instance;

			level_technique.Path = path;
		} else {
			level_technique = new LevelHandMade(path);
		}
		
		if(techniqueCache == null) techniqueCache = new System.Collections.Generic.Dictionary<string, LevelTechnique>();
		// Add can't meet a duplicate key, since a path already cached returned earlier.
		techniqueCache.Add(path, level_technique);
		return level_technique;
	}
	
	public static void ClearCache() {
		if(techniqueCache != null) techniqueCache.Clear();
	}
	
	#endregion
	
	protected abstract Level InternalInstantiateLevel(int seed);
}
