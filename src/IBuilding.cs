/// <summary>
/// Building contract: setup from room data, generation from a tileset, per-player updates, and tile
/// get, set and containment checks by x and y.
/// </summary>
public interface IBuilding
{
    void Initialize(Room room, Room.BuildingData building_data);
    void Generate(Room room, Tileset tileset);
    void Update(Player player);
    void SetTileType(int x, int y, TileType tile_type);
    TileType GetTileType(int x, int y);
    bool ContainsTile(int x, int y);
}
