/*
 * Loads storeyed buildings from JSON text and builds the GameObjects for one storey's floor or
 * ceiling layer from its tile table. Load makes the path relative, deserializes a StoreyedBuilding
 * and stores that relative path on it. GenerateStoreyFloor and GenerateStoreyCeiling both call
 * GenerateStoreyPart. On first use it loads the shared BuildingTileset from Resources and keeps it
 * in Tileset, so Tileset stays null until some storey part has been generated. Each part is a
 * holder object with a "wall" child and a "floor" child, and their meshes can be merged.
 */
using UnityEngine;

using Utility.IO;
using Utility.JSON;

public class BuildingFactory
{
  /// <summary>
  /// Created lazily by the Instance getter, and the private constructor leaves that getter as the
  /// only way to obtain one.
  /// </summary>
  private static BuildingFactory instance;

  private BuildingFactory()
  {
  }

  public static BuildingFactory Instance
  {
    get
    {
      if(instance == null)
      {
        instance = new BuildingFactory();
      }

      return instance;
    }
  }

  /// <summary>
  /// Set only inside GenerateStoreyPart, so code that reads the door, shop interior or material
  /// assets from it depends on a storey part having been generated first.
  /// </summary>
  public BuildingTileset Tileset
  {
    get;
    private set;
  }

  public StoreyedBuilding Load(string path)
  {
    // This relative form is the value kept on the building as Path.
    path = PathHelper.GetRelativePath(path);

    JSONReader json_reader = new JSONReader();
    StoreyedBuilding storeyed_building = json_reader.Deserialize<StoreyedBuilding>(FileHelper.ReadBuildingText(path));
    storeyed_building.Path = path;

    return storeyed_building;
  }

  public GameObject GenerateStoreyFloor(Storey storey, bool merge_meshes = true)
  {
    return GenerateStoreyPart(storey, StoreyPartType.BOTTOM, merge_meshes);
  }

  public GameObject GenerateStoreyCeiling(Storey storey, bool merge_meshes = true)
  {
    return GenerateStoreyPart(storey, StoreyPartType.TOP, merge_meshes);
  }

  private GameObject GenerateStoreyPart(Storey storey, StoreyPartType storey_part, bool merge_meshes = true)
  {
    if(Tileset == null)
    {
      Tileset = Resources.Load<BuildingTileset>("Tileset/BuildingTileset");
    }

    GameObject prefab;
    GameObject instance, wall_holder, floor_holder;

    // Indexed the same way as TileTable, row by row, so index = y * Width + x, which is what
    // table_number tracks. In a 5-wide storey, tile (2,1) is slot 7. A door cell uses this table
    // to find the wall piece placed just left of it.
    GameObject[] wall_instance_table = new GameObject[storey.Width * storey.Height];

    wall_holder = new GameObject();
    wall_holder.transform.position = Vector3.zero;
    wall_holder.name = "wall";

    floor_holder = new GameObject();
    floor_holder.transform.position = Vector3.zero;
    floor_holder.name = "floor";

    int table_number = 0;
    for(int y = 0; y < storey.Height; y++)
    {
      for(int x = 0; x < storey.Width; x++)
      {
        GameObject wall = null;
        GameObject tile = null;
        WallType wall_type = WallType.NONE;

        switch(storey.TileTable[table_number])
        {
          case TileType.WALL:
            wall_type = TileHelper.GetWallType(storey.TileGrid, x, y);

            // On the front row, a wall cell that directly follows a door cell gets no wall piece,
            // though it still gets a floor or ceiling tile below.
            if(y == 0 && x > 0 && (storey.TileTable[table_number - 1] == TileType.DOOR_CLOSED || storey.TileTable[table_number - 1] == TileType.DOOR_OPEN)) { break; }

            // Row 0 uses front-facing wall pieces, and every other row uses back-facing ones.
            if(y == 0)
            {
              tile = Tileset.GetWall(wall_type, storey_part, BuildingTileset.BuildingSide.Front);
            }
            else
            {
              tile = Tileset.GetWall(wall_type, storey_part, BuildingTileset.BuildingSide.Back);
            }
            break;
          case TileType.DOOR_CLOSED:
          case TileType.DOOR_OPEN:
            wall_type = TileHelper.GetWallType(storey.TileGrid, x, y);

            tile = Tileset.GetDoor(storey.TileTable[table_number], wall_type, storey_part);

            // The wall one slot to the left is detached, cleared from the table and destroyed so
            // the door replaces it. Detaching it first keeps it out of the mesh merge, because
            // Destroy only takes effect at the end of the frame.
            GameObject previous_wall = wall_instance_table[table_number - 1];
            previous_wall.name = "previous_wall";
            previous_wall.transform.parent = null;
            wall_instance_table[table_number - 1] = null;
            UnityEngine.Object.Destroy(previous_wall);
            break;
          // Empty cells get neither a wall nor a floor or ceiling tile. The counter must still
          // advance here, because continue skips the increment at the end of the loop.
          case TileType.NONE:
            table_number++;
            continue;
        }

        if(tile != null)
        {
          wall_instance_table[table_number] = tile;
          tile.transform.SetParent(wall_holder.transform, false);
          tile.transform.position = new Vector3(x, 0.0f, y);
        }

        // Every non-empty cell gets a tile: ceiling tiles at height 1.9 and floor tiles at 0. The
        // tile is picked by this cell's wall type, which stays NONE for cells that are neither
        // wall nor door.
        switch(storey_part)
        {
          case StoreyPartType.TOP:
            prefab = Tileset.GetCeilingTile(wall_type);

            instance = (GameObject)GameObject.Instantiate(prefab);
            instance.transform.SetParent(floor_holder.transform, false);
            instance.transform.position = new Vector3(x, 1.9f, y);
            break;
          case StoreyPartType.BOTTOM:
            prefab = Tileset.GetFloorTile(wall_type);

            instance = (GameObject)GameObject.Instantiate(prefab);
            instance.transform.SetParent(floor_holder.transform, false);
            instance.transform.position = new Vector3(x, 0.0f, y);
            break;
        }

        table_number++;
      }
    }

    // Merging happens while walls and tiles are still under their own holders, before both move
    // under the returned parent.
    if(merge_meshes)
    {
      MeshUtility.CombineMeshes(wall_holder, true);
      MeshUtility.CombineMeshes(floor_holder, true);
    }

    GameObject holder = new GameObject();
    holder.transform.position = Vector3.zero;
    holder.name = "Storey part - " + storey_part;

    wall_holder.transform.parent = holder.transform;
    floor_holder.transform.parent = holder.transform;

    return holder;
  }
}
