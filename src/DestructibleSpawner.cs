/// <summary>
/// Spawns a destructible on its tile. When that instance is disposed, it first spawns and registers
/// a pickup of the item set by SetItemToSpawn, if one was set, and then removes itself from the
/// room's spawners.
/// </summary>
public class DestructibleSpawner : SpawnSingle
{
    public DestructibleSpawner(Point tile)
        : base(SpawnableType.DESTRUCTIBLE, tile)
    {
        this.itSpawnsItem = false;
    }

    public void SetItemToSpawn(ItemType item_to_spawn)
    {
        this.itSpawnsItem = true;
        this.itemToSpawn = item_to_spawn;
    }

    protected override void OnDisposeInstance(TileBehaviour sender)
    {
        if (this.itSpawnsItem)
        {
            PickupSpawner pickup_spawner = new PickupSpawner(this.itemToSpawn, this.Tile);

            pickup_spawner.Initialize(this.room);
            pickup_spawner.Spawn(this.room, null);

            this.room.AddSpawner(pickup_spawner);
        }

        this.room.RemoveSpawner(this);
    }

    private bool itSpawnsItem;
    private ItemType itemToSpawn;
}
