/*
 * Describes one level entry (its kind, source path, seed, tilesets and chapter presentation data)
 * and loads the matching Level.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelInfo {
	public enum LevelType { Procedural, HandMade, Room }

	public LevelType type;
	public string path;
	public int seed;
	public Tileset tileset;
    public SetPieceTileset bossRoomTileset;

    public string chapterTitle;
    public int chapterNumber;
    public int chapterSection;
	public Sprite levelIntermissionPicture;

	#region Properties

	public string Path {
		get {
			// The path is split on the alternative separator, and the parts are rejoined through
			// FileHelper.ConcatenatePath.
			string[] elements = path.Split(System.IO.Path.AltDirectorySeparatorChar);
			if(elements.Length > 0) return FileHelper.ConcatenatePath(elements);
			else return path;
		}
	}
	
	#endregion

	#region Public interface

	public Level LoadLevel() {
		// A Room entry wraps a single room in a Level with a zero per-room item range and no item
		// table. Every other type goes through LevelTechnique.Load and uses the seed. Both use the
		// raw path field.
		switch(type) {
			case LevelType.Room:
				List<Room> room_table = new List<Room>();
				room_table.Add(RoomTechnique.Load(path).InstantiateRoom());
				return new Level(room_table, new Point(0, 0), null);
			default:
			return LevelTechnique.Load(path).InstantiateLevel(seed);
		}
	}
	#endregion

}
