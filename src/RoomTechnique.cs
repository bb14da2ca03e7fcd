/*
 * Base class for ways of producing a room. Load deserializes a technique from the given JSON text,
 * or from the file at path, and caches it by path until ClearCache is called. InstantiateRoom asks
 * the subclass for a new room and stamps it with the technique's path.
 */
using System.Collections.Generic;
using Utility.JSON;

public abstract class RoomTechnique
{
    public string Path { get; set; }

    public Room InstantiateRoom()
    {
        Room model_room = this.InternalInstantiateRoom();
        model_room.Path = this.Path;

        return model_room;
    }

    protected abstract Room InternalInstantiateRoom();

    public static RoomTechnique Load(string path, string json = null)
    {
        // On a cache hit the json argument is ignored, even if it differs from the text that was
        // cached.
        if (techniqueCache != null && techniqueCache.ContainsKey(path))
            return techniqueCache[path];

        JSONReader json_reader = new JSONReader();
        RoomTechnique technique;

        if (json == null)
            technique = json_reader.Deserialize<JSONSerializableBase<RoomTechnique>>(FileHelper.ReadJSON(path)).Instance;
        else
            technique = json_reader.Deserialize<JSONSerializableBase<RoomTechnique>>(json).Instance;

        // The path is set before caching, so cached techniques stamp their rooms with the same
        // path used as the key.
        technique.Path = path;

        if (techniqueCache == null)
            techniqueCache = new Dictionary<string, RoomTechnique>();

        techniqueCache.Add(path, technique);

        return technique;
    }

    public static void ClearCache()
    {
        if (techniqueCache != null)
            techniqueCache.Clear();
    }

    private static Dictionary<string, RoomTechnique> techniqueCache;
}
