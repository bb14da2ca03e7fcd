/*
 * Keeps a list of room JSON file paths and instantiates a random one on request. The list is
 * filled either once from a folder under the working directory or one file at a time through
 * AddRoom.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class LevelRoomSet {
	private string directory;
	private string[] pathTable;
	
	public string DirectoryPath {
		get { return directory; }
		set { directory = value; }
	}
	
	public LevelRoomSet() { }
	
	public bool LoadDirectory() {
		return LoadDirectory(directory);
	}
	
	public bool LoadDirectory(string directory) {
		string absolutepath = Directory.GetCurrentDirectory() + "/" + directory;
		// A set filled earlier, by a load or by AddRoom, refuses any further load and returns
		// false.
		if(pathTable != null) {
			Debug.Log("Unable to load LevelRoomSet from directory. It already contains preset rooms");
			return false;
		}
		if(directory == null || !Directory.Exists(absolutepath)) {
			Debug.Log("Director '" + directory + "' does not exist");
			return false;
		}
		
		// Only *.json files directly inside that folder are collected.
		pathTable = Directory.GetFiles(absolutepath, "*.json");
		if(pathTable == null || pathTable.Length == 0) {
			Debug.Log("No rooms found in directory'" + directory + "'");
			return false;
		}
		
		return true;
	}
	
	public void AddRoom(string path_to_room) {
		// Missing files are skipped silently; otherwise the array is rebuilt with the new path
		// appended.
		if(!File.Exists(path_to_room)) return;
		List<string> path_list;
		if(pathTable == null) path_list = new List<string>();
		else path_list = new List<string>(pathTable);
		path_list.Add(path_to_room);
		pathTable = path_list.ToArray();
	}
	
	public Room GetRoomInstance() {
		if(pathTable != null && pathTable.Length > 0) {
			// The integer Range excludes the upper bound, so every path can be chosen, and the
			// same room may come up repeatedly.
			return RoomTechnique.Load(pathTable[Random.Range(0, pathTable.Length)]).InstantiateRoom();
		} else throw new System.NotImplementedException("Room path table was not properly initialized");
	}
}
