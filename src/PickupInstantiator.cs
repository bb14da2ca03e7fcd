/*
 * Drops loot when its tile object is disposed: Initialize must run before Start, or Start removes
 * the component, and the dispose event builds a spawner for the configured item, spawns it and
 * registers it with the room.
 */
using UnityEngine;

[RequireComponent(typeof(TileBehaviour))]
public class PickupInstantiator : MonoBehaviour
{
    private TileBehaviour tileBehaviour;

    private ItemType itemToSpawn;

    public void Start()
    {
        if (tileBehaviour == null)
        {
            Destroy(this);
        }
    }

    public void Initialize(ItemType item_to_spawn)
    {
        tileBehaviour = GetComponent<TileBehaviour>();
        tileBehaviour.onDispose.AddListener(OnDispose);
        itemToSpawn = item_to_spawn;
    }

    private void OnDispose(TileBehaviour sender)
    {
        // Unsubscribing first makes the drop happen only once.
        sender.onDispose.RemoveListener(OnDispose);

        ISpawner spawner;

        switch (itemToSpawn)
        {
            case ItemType.GOLD:
                // The int range excludes the top: gold gets 3 to 99, mana 5 to 24.
                spawner = new GoldSpawner(Random.Range(3, 100), sender.Tile);
                break;

            case ItemType.MANA:
                spawner = new ManaSpawner(Random.Range(5, 25), sender.Tile);
                break;

            default:
                spawner = new PickupSpawner(itemToSpawn, sender.Tile);
                break;
        }

        // Initialize fills the pending list that Spawn consumes.
        spawner.Initialize(sender.Room);
        spawner.Spawn(sender.Room, null);
        sender.Room.AddSpawner(spawner);
    }
}
