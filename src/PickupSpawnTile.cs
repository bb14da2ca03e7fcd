/*
 * Spawns pickups on a floor tile using an animation. SpawnItem records the requested item and
 * plays the spawn clip. AnimationSpawnEvent creates the pickup only while that request is pending,
 * which lasts until the clip ends and the idle clip starts. When the pickup is disposed, the tile
 * forgets it and raises OnPickup after coolDown seconds. Initialize creates the events and
 * registers the tile with the game manager as a battle spawner, so it must run before OnDestroy or
 * a pickup disposal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class PickupSpawnTile : TileGridBehaviour
{
    public PickupSpawnEvent OnPickup { get; private set; }
    public PickupSpawnEvent OnPickupDestroyed { get; private set; }
    
    public Pickup pickup;
    public float coolDown = 2.5f;

    private ItemType itemToSpawn;

    private SimpleAnimatorController animatorController;

    public override void Initialize(TileGrid tile_grid, Point tile)
    {
        base.Initialize(tile_grid, tile);

        this.itemToSpawn = ItemType.NONE;
        this.OnPickup = new PickupSpawnEvent ();
        this.OnPickupDestroyed = new PickupSpawnEvent();

        this.animatorController = this.GetComponent<SimpleAnimatorController>();

        GameManager.Instance.HandleGameEvent(GameEventType.BATTLE_REGISTER_SPAWNER, new GameEventMessage(this.gameObject));
    }

    void Update()
    {
        // Each frame, a PICKUP_SPAWN tile type is overwritten with FLOOR, so the grid reports this
        // tile as plain floor.
        if (this.GetTileType() == TileType.PICKUP_SPAWN)
        {
            this.OverrideTileType(TileType.FLOOR);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        this.OnPickup.RemoveAllListeners();
        this.OnPickupDestroyed.RemoveAllListeners();
    }

    public bool SpawnItem(ItemType item_type)
    {
        // Requests are ignored while a pickup exists or a spawn is already pending. For example, a
        // second SpawnItem during the spawn clip does nothing.
        if (this.pickup == null && this.itemToSpawn == ItemType.NONE)
        {
            this.itemToSpawn = item_type;

            this.StartCoroutine(this.SpawnAnimationRoutine());
        }

        // Returns false every time, including when a spawn has just started.
        return false;
    }

    public void AnimationSpawnEvent()
    {
        if (this.itemToSpawn == ItemType.NONE)
            return;

        this.pickup = ItemManager.Instance.GetItemPickup(this.itemToSpawn, true);
        this.pickup.onDispose.AddListener(OnPickupDisposed);
        this.pickup.Initialize(this.Room, this.Tile);
    }

    private IEnumerator SpawnAnimationRoutine()
    {
        this.animatorController.Play("pickup_spawner_spawn", 0, float.NegativeInfinity);

        // The clip is read right after Play, so the wait matches the length of the spawn clip.
        yield return new WaitForSeconds(this.animatorController.CurrentAnimationClip.length);
        this.animatorController.Play("pickup_spawner_idle", 0, float.NegativeInfinity);

        // Clearing the pending item closes the window in which AnimationSpawnEvent can create a
        // pickup.
        this.itemToSpawn = ItemType.NONE;
    }

    private void OnPickupDisposed(TileBehaviour sender)
    {
        // The listener is detached before the cooldown starts, so this pickup cannot start another
        // cooldown.
        sender.onDispose.RemoveListener(OnPickupDisposed);
        this.pickup = null;

        this.StartCoroutine(CoolDown());
    }

    private IEnumerator CoolDown()
    {
        yield return new WaitForSeconds(this.coolDown);

        // OnPickup fires only after the cooldown, not at the moment the pickup goes away.
        this.OnPickup.Invoke (this);
    }

    public class PickupSpawnEvent : UnityEvent<PickupSpawnTile> {}
}
