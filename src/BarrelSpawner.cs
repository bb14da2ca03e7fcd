/// <summary>
/// Blocks its tile while spawned: explosive barrels mark it DESTRUCTIBLE, and any other prefab
/// marks it INDESTRUCTIBLE.
/// </summary>
public class BarrelSpawner : SpawnSingle
{
    public BarrelSpawner(SpawnableType spawnable_type, Point tile, int flame_power) : base(spawnable_type, tile)
    {
        this.flamePower = flame_power;
    }

    protected override TileBehaviour SpawnInternal(Room room)
    {
        TileBehaviour tile_behaviour = base.SpawnInternal(room);

        if (tile_behaviour is ExplosiveBarrel)
        {
            (tile_behaviour as ExplosiveBarrel).Initialize(null, this.Tile, this.flamePower);
            room.SetTileType(this.Tile.x, this.Tile.y, TileType.DESTRUCTIBLE);
        }
        else
        {
            room.SetTileType(this.Tile.x, this.Tile.y, TileType.INDESTRUCTIBLE);
        }

        return tile_behaviour;
    }

    /// <summary>
    /// Frees the tile again. This uses the room stored by Initialize, so Initialize must have run
    /// first.
    /// </summary>
    public override void Unspawn()
    {
        base.Unspawn();
        this.room.SetTileType(this.Tile.x, this.Tile.y, TileType.FLOOR);
    }

    private int flamePower;
}
