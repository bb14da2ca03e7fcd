/*
 * Hands out random rooms of one type. It reads room definitions either from Unity Resources text
 * assets or from files on disk, depending on FileHelper.ItReadsFromResources. Standard rooms get
 * one pool per RoomDifficulty, each in a subfolder named after the lowercased difficulty. Every
 * other type uses a single pool in a folder named after the lowercased type. Each pool draws
 * without replacement and refills from its source when empty, so each room in a folder is drawn
 * once per cycle. GetRoom names the result after its file and tags it with the pool's type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class RoomPool
{
    public RoomPool(RoomType room_type, string path)
    {
        // Only the Standard branch uses room_path; the other branch builds the same folder path
        // again.
        string room_path = FileHelper.ConcatenatePath(path, room_type.ToString().ToLower());
        this.Type = room_type;

        if (room_type == RoomType.Standard)
        {
            this.roomDifficultyPool = new Dictionary<RoomDifficulty, IRoomPool>();

            foreach (RoomDifficulty difficulty in Enum.GetValues(typeof(RoomDifficulty)))
            {
                if (FileHelper.ItReadsFromResources)
                    this.roomDifficultyPool.Add(difficulty, new ResourcesPool(FileHelper.ConcatenatePath(room_path, difficulty.ToString().ToLower())));
                else
                    this.roomDifficultyPool.Add(difficulty, new FileSystemPool(FileHelper.ConcatenatePath(room_path, difficulty.ToString().ToLower())));
            }
        }
        else
        {
            if (FileHelper.ItReadsFromResources)
                this.roomPool = new ResourcesPool(FileHelper.ConcatenatePath(path, room_type.ToString().ToLower()));
            else
                this.roomPool = new FileSystemPool(FileHelper.ConcatenatePath(path, room_type.ToString().ToLower()));
        }
    }

    public RoomType Type { get; private set; }

    public Room GetRoom(RoomDifficulty difficulty)
    {
        Room room;

        // Pools without difficulty levels ignore the difficulty argument.
        if (this.roomDifficultyPool == null)
            room = this.roomPool.GetRoom();
        else
            room = this.roomDifficultyPool[difficulty].GetRoom();

        // For example, a room loaded from "standard/easy/a.json" is named "a".
        room.name = Path.GetFileNameWithoutExtension(room.Path);
        room.TypeOfRoom = this.Type;

        return room;
    }

    private IRoomPool roomPool;
    private Dictionary<RoomDifficulty, IRoomPool> roomDifficultyPool;

    private interface IRoomPool
    {
        Room GetRoom();
    }

    private class FileSystemPool : IRoomPool
    {
        public FileSystemPool(string path)
        {
            this.path = path;
        }

        public Room GetRoom()
        {
            if (this.roomPathTable == null || this.roomPathTable.Count == 0)
                this.PopulateTable();

            // If the folder has no files, the table stays empty after refilling and the indexing
            // below throws.
            int index = UnityEngine.Random.Range(0, this.roomPathTable.Count);

            // Returns the room object of the room template.
            Room template = RoomTechnique.Load(roomPathTable[index]).InstantiateRoom();

            // Removing the drawn path is what gives draws without replacement until the table
            // empties and is refilled.
            this.roomPathTable.RemoveAt(index);

            return template;
        }

        private void PopulateTable()
        {
            if (this.roomPathTable == null)
                this.roomPathTable = new List<string>();

            string path = FileHelper.GetFullPath(this.path);

            // Every file in the folder is taken, with no filter on extension.
            this.roomPathTable.AddRange(Directory.GetFiles(path));
        }

        private string path;
        private List<string> roomPathTable;
    }

    private class ResourcesPool : IRoomPool
    {
        public ResourcesPool(string path)
        {
            this.path = path;
        }

        public Room GetRoom()
        {
            if (this.roomAssetTable == null || this.roomAssetTable.Count == 0)
                this.PopulateTable();

            int index = UnityEngine.Random.Range(0, this.roomAssetTable.Count);
            var asset = this.roomAssetTable[index];

            this.roomAssetTable.RemoveAt(index);

            // Folder plus asset name becomes both the cache key for Load and the source of the
            // room's name.
            return RoomTechnique.Load(FileHelper.ConcatenatePath(this.path, asset.name), asset.text).InstantiateRoom();
        }

        private void PopulateTable()
        {
            if (this.roomAssetTable == null)
                this.roomAssetTable = new List<TextAsset>();

            this.roomAssetTable.AddRange(Resources.LoadAll<TextAsset>(path));
        }

        private string path;
        private List<TextAsset> roomAssetTable;
    }
}
