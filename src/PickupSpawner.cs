/*
 * Spawns one item pickup from ItemManager at a fixed tile and follows it through its events.
 * Disposal removes this spawner from the room set by Initialize. Destruction without a prior
 * disposal records the pickup's current item type, so a later Spawn or Clone recreates that item
 * instead of the original one.
 */
using UnityEngine;

public class PickupSpawner : ISpawner
{
    public PickupSpawner()
    {
    }

    public PickupSpawner(ItemType item_type, Point tile)
    {
        this.itemType = item_type;
        this.tile = tile;
    }

    public Pickup Instance { get; private set; }

    public bool ItIsEnemySpawner { get { return false; } }

    public void Initialize(Room room)
    {
        this.room = room;
    }

    public void Spawn(Room room, Transform parent = null)
    {
        this.Instance = ItemManager.Instance.GetItemPickup(this.itemType, true);
        this.Instance.Initialize(room, this.tile);
        // The parent is set after Initialize, so Initialize runs before the pickup is re-parented.
        this.Instance.transform.parent = parent;
        this.Instance.onDispose.AddListener(this.OnDisposePickup);
        this.Instance.onDestroy.AddListener(this.OnDestroyPickup);
    }

    public void Unspawn()
    {
        if (this.Instance != null)
            Object.Destroy(this.Instance.gameObject);
    }

    public ISpawner Clone()
    {
        return new PickupSpawner(this.itemType, this.tile);
    }

    /// <summary>
    /// The flag set here makes the destroy handler skip recording the item of a pickup that was
    /// disposed.
    /// </summary>
    private void OnDisposePickup(TileBehaviour sender)
    {
        this.room.RemoveSpawner(this);
        this.itIsDisposed = true;
    }

    private void OnDestroyPickup(TileBehaviour sender)
    {
        if (!itIsDisposed)
        {
            Pickup picked_up_item = sender as Pickup;

            // Non-Pickup senders are ignored, leaving the item type unchanged.
            if (picked_up_item != null)
                this.itemType = picked_up_item.item.itemType;
        }
    }

    [SerializeField]
    private ItemType itemType;
    [SerializeField]
    private Point tile;

    private Room room;
    private bool itIsDisposed;
}
