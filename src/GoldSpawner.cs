/*
 * Turns a gold value into ingot, pouch and coin pickups at one tile and brings back pickups that
 * are destroyed before collection. Initialize fills the pending list, Spawn creates pickups from
 * it and discards it, destroyed pickups add themselves back with their last position, and the
 * spawner removes itself from the room once the last spawned pickup is disposed. First spawns
 * fling items out with an ItemSpawnEffect; respawns put them back where they were.
 */
using UnityEngine;
using System.Collections.Generic;
using Utility.Serialization;

public class GoldSpawner : ISpawner
{
    private int valueToSpawn;

    private Point tile;

    private List<GoldSpawnPoint> goldToSpawn;

    private List<Pickup> spawnedGold;

    private List<Vector3> directionTable;

    private bool itIsRespawn;

    public bool onlySpawnCoins;

    public float speedVertical = 4.5f;

    public float gravity = 15.0f;

    public float speedHorizontal = 0.5f;

    public float horizontalDrag = 0.5f;

    public float spawnZOffset = 0.15f;

    public float randomSpawnRange = 0.2f;

    public GoldSpawner(int value_to_spawn, Point tile)
    {
        this.valueToSpawn = value_to_spawn;
        this.tile = tile;
    }

    public bool ItIsEnemySpawner
    {
        get
        { 
            return false;
        }
    }

    public void Initialize(Room room)
    {
        // A fresh table is built only while nothing is pending, so positions recorded from
        // destroyed pickups are kept.
        if (goldToSpawn == null)
        {
            goldToSpawn = new List<GoldSpawnPoint>();
            int remaining_value = valueToSpawn;

            if (onlySpawnCoins == false)
            {
                InitializeSpawnTable(goldToSpawn, ItemType.GOLD_INGOT, 25, ref remaining_value);
                InitializeSpawnTable(goldToSpawn, ItemType.GOLD_POUCH, 5, ref remaining_value);
            }

            InitializeSpawnTable(goldToSpawn, ItemType.GOLD_COIN, 1, ref remaining_value);

            itIsRespawn = false;
        }
    }

    private void InitializeSpawnTable(List<GoldSpawnPoint> spawn_table, ItemType item_type, int item_value, ref int value_to_spawn)
    {
        // Greedy split, largest value first: 58 gives 2 ingots (8 left), 1 pouch (3 left), then 3
        // coins; with onlySpawnCoins the same value gives 58 coins.
        int count = value_to_spawn / item_value;
        value_to_spawn = value_to_spawn % item_value;

        for (int i = 0; i < count; i++)
        {
            spawn_table.Add(new GoldSpawnPoint(item_type, Vector3.zero));
        }
    }

    public void Spawn(Room room, Transform transform = null)
    {
        if (goldToSpawn == null)
        {
            Debug.Log("Warning GoldSpawner with no gold left is trying to spawn");
            return;
        }

        spawnedGold = new List<Pickup>();

        foreach (GoldSpawnPoint spawnPoint in goldToSpawn)
        {
            Pickup gold = ItemManager.Instance.GetItemPickup(spawnPoint.itemType, true);
            gold.Initialize(room, tile);

            if (itIsRespawn)
            {
                gold.transform.position = spawnPoint.position;
            }
            else
            {
                ItemSpawnEffect spawnEffect = gold.gameObject.AddComponent<ItemSpawnEffect>();
                SpriteRenderer spriteRenderer = gold.GetComponentInChildren<SpriteRenderer>();
                // Half the distance from the pickup's origin to the far z edge of its sprite, used
                // to pull the start point back along z.
                float offsetZ = (spriteRenderer.bounds.max.z - gold.transform.position.z) / 2;
                gold.transform.position = new Vector3(tile.x, 0.0f, tile.y - offsetZ);
                // With the defaults vertical speed falls in 3.6 to 5.4 and horizontal speed in 0.4
                // to 0.6.
                spawnEffect.speedY = Random.Range(speedVertical * (1.0f - randomSpawnRange), speedVertical * (1.0f + randomSpawnRange));
                spawnEffect.gravity = gravity;
                spawnEffect.direction = GetDirection();
                spawnEffect.directionalSpeed = Random.Range(speedHorizontal * (1.0f - randomSpawnRange), speedHorizontal * (1.0f + randomSpawnRange));
                spawnEffect.directionalDrag = horizontalDrag;
            }

            gold.onDispose.AddListener(OnGoldPickup);
            gold.onDestroy.AddListener(OnGoldPickupDestroyed);

            spawnedGold.Add(gold);
        }

        // With the list nulled, another Spawn before any pickup is destroyed logs the warning and
        // returns; itIsRespawn makes later spawns use stored positions.
        goldToSpawn.Clear();
        goldToSpawn = null;
        itIsRespawn = true;
    }

    void OnGoldPickup(TileBehaviour sender)
    {
        spawnedGold.Remove(sender as Pickup);

        if (spawnedGold.Count == 0)
        {
            sender.Room.RemoveSpawner(this);
        }
    }

    void OnGoldPickupDestroyed(TileBehaviour sender)
    {
        Pickup t = sender as Pickup;

        if (t != null)
        {
            if (goldToSpawn == null)
            {
                goldToSpawn = new List<GoldSpawnPoint>();
            }

            // Stores the world position at destruction, restored as-is on the next Spawn.
            goldToSpawn.Add(new GoldSpawnPoint((ItemType)(StringSerializedEnum<ItemType>)t.item.itemType, t.transform.position));
        }
    }

    public void Unspawn()
    { }

    /// <summary>
    /// Returns this instance, so holders of the result share its lists and flags.
    /// </summary>
    public ISpawner Clone()
    {
        return this;
    }

    /// <summary>
    /// Draws without replacement from nine entries: one random heading inside each 45-degree sector
    /// around the y axis, plus a zero vector that leaves that item without horizontal motion. The
    /// table refills when empty, so nine draws after a refill use every sector once.
    /// </summary>
    private Vector3 GetDirection()
    {
        if (directionTable == null)
        {
            directionTable = new List<Vector3>();
        }

        if (directionTable.Count == 0)
        {
            // [0-45, 45-90, 90-135, 135-180, 180-225, 225-270, 270-315, 315-360, stop]
            float posStart = 0.0f;
            float posEnd;
            float posRange = 45.0f;

            for (int i = 0; i < 8; i++)
            {
                posEnd = posStart + posRange;
                directionTable.Add(Quaternion.Euler(0.0f, Random.Range(posStart, posEnd), 0.0f) * Vector3.forward);
                posStart = posEnd;
            }

            directionTable.Add(Vector3.zero);
        }

        int index = Random.Range(0, directionTable.Count);
        Vector3 dir = directionTable[index];
        directionTable.RemoveAt(index);

        return dir;
    }

    private class GoldSpawnPoint
    {
        public ItemType itemType;
        public Vector3 position;

        public GoldSpawnPoint(ItemType item_type, Vector3 position)
        {
            itemType = item_type;
            this.position = position;
        }
    }
}
