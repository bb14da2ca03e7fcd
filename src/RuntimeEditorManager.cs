/*
 * Lazily created singleton that holds the editor camera and the current tileset, with an event
 * raised whenever the tileset changes. SetTileset with a path loads a Tileset resource and throws
 * if none loads; SetTileset with an instance initializes it and notifies listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public class RuntimeEditorManager
{
    public static RuntimeEditorManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RuntimeEditorManager();
            }
            return instance;
        }
    }
    private static RuntimeEditorManager instance;

    private RuntimeEditorManager()
    {
        SetTileset("Tileset/RanchTileset");
        // The tileset is set before the event exists, so this first change notifies no one, and
        // the null check in SetTileset skips the invoke.
        OnTilesetChanged = new UnityEvent();
    }

    public EditorCamera Camera { get; set; }
    public Tileset Tileset { get; private set; }
    public UnityEvent OnTilesetChanged { get; private set; }

    public void SetTileset(string path)
    {
        Tileset tileset = Resources.Load<Tileset>(path);
        if (tileset == null)
        {
            throw new Exception("Unable to load tileset @ " + path);
        }
        SetTileset(tileset);
    }
    public void SetTileset(Tileset tileset)
    {
        // A null tileset leaves the current one in place and raises no event.
        if (tileset == null) { return; }
        Tileset = tileset;
        Tileset.Initialize();
        if (OnTilesetChanged != null)
        {
            OnTilesetChanged.Invoke();
        }
    }

    public TileType GetTileType(EditorTileType editor_tile_type)
    {
        // Maps by member name, so Enum.Parse throws ArgumentException when TileType has no member
        // spelled like the editor value. Unboxing to byte succeeds only if TileType's underlying
        // type is byte.
        return (TileType)(byte)Enum.Parse(typeof(TileType), editor_tile_type.ToString());
    }
}
