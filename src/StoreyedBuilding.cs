/*
 * A building made of a list of storeys loaded from JSON. The current storey, always storey 0 here,
 * answers tile queries and receives updates. Initialize must run before Generate and Update. It
 * records the building's tile offset in the room, lets each storey set itself up, picks the
 * current storey, sets the bounds and marks the footprint in the room as BUILDING. Coordinates
 * passed to the tile methods are room coordinates, and IndexOffset shifts them into storey-local
 * ones.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class StoreyedBuilding : IBuilding
{
  [SerializeField] private List<Storey> storeyTable;

  private List<UnityAction<StoreyedBuilding>> onEnterListenerTable;
  private List<UnityAction<StoreyedBuilding>> onExitListenerTable;

  public StoreyedBuilding()
  {

  }

  public StoreyedBuilding(List<Storey> storey_table)
  {
    storeyTable = storey_table;
  }

  public List<Storey> StoreyTable
  {
    get { return storeyTable; }
  }

  public int CurrentStoreyNumber
  {
    get;
    private set;
  }

  public Storey CurrentStorey
  {
    get;
    private set;
  }

  public string Path
  {
    get;
    set;
  }

  public Point IndexOffset
  {
    get;
    private set;
  }

  public Rect Bounds
  {
    get;
    private set;
  }

  public TileType[] TileTable
  {
    get { return CurrentStorey.TileTable; }
  }

  public int Width
  {
    get { return CurrentStorey.Width; }
  }

  public int Height
  {
    get { return CurrentStorey.Height; }
  }

  public void Initialize(Room room, Room.BuildingData building_data)
  {
    Point index = building_data.position;
    IndexOffset = index;

    /* The first 'storey' in the loaded building file is always the ground storey */
    CurrentStoreyNumber = 0;

    /* Let every storeyed set up it's components */
    for (int i = 0; i < storeyTable.Count; i++)
    {
      storeyTable[i].Instantiate();
    }

    if (storeyTable != null && storeyTable.Count > 0)
    {
      CurrentStorey = storeyTable[CurrentStoreyNumber];
      // For example, a 6x4 storey at index (10,3) gives a rect from (10,3) to (16,7).
      Bounds = new Rect(index.x, index.y, CurrentStorey.Width, CurrentStorey.Height);
    }

    // Marks the building's whole footprint as BUILDING in the room, read through the storey.
    for (int y = 0; y < CurrentStorey.Height; y++)
    {
      for (int x = 0; x < CurrentStorey.Width; x++)
      {
        room.SetTileType(IndexOffset.x + x, IndexOffset.y + y, TileType.BUILDING);
      }
    }
  }

  public void Generate(Room room, Tileset tileset)
  {
    Vector3 world_position = new Vector3(IndexOffset.x, 0, IndexOffset.y);

    for (int i = 0; i < storeyTable.Count; i++)
    {
      // Every storey is built at the same ground position, and its list index becomes the number
      // that StoreyPart turns into a height.
      storeyTable[i].Generate(world_position, i);
    }

    // Only the current storey's doors are initialized.
    CurrentStorey.Initialize();
  }

  public void Update(Player player)
  {
    CurrentStorey.Update(player);
  }

  public void SetTileType(int x, int y, TileType tile_type)
  {
    // Room coordinates minus the offset: with offset (10,3), room tile (12,5) is storey tile
    // (2,2).
    CurrentStorey.SetTileType(x - IndexOffset.x, y - IndexOffset.y, tile_type);
  }

  public TileType GetTileType(int x, int y)
  {
    return CurrentStorey.GetTileType(x - IndexOffset.x, y - IndexOffset.y);
  }

  public bool ContainsTile(int x, int y)
  {
    // Rect.Contains excludes the maximum edges, so with the bounds above tile (15,6) is inside and
    // (16,6) is not.
    return Bounds.Contains(new Vector2(x, y));
  }
}
