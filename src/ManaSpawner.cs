/*
 * Converts a mana value into large, medium and small mana pickups at one tile and restores pickups
 * that are destroyed before collection. Initialize builds the pending list, Spawn instantiates
 * from it and drops it, a destroyed pickup re-queues itself with its last position, and the last
 * disposed pickup makes the spawner remove itself from the room. The first spawn tosses items with
 * an ItemSpawnEffect; later spawns place them at the saved positions.
 */
using UnityEngine;
using System.Collections.Generic;
using Utility.Serialization;

public class ManaSpawner : ISpawner
{
    private int valueToSpawn;

    private Point tile;

    private List<ManaSpawnPoint> manaToSpawn;

    private List<Pickup> spawnedMana;

    private List<Vector3> directionTable;

    private bool itIsRespawn;

    public bool onlySpawnCoins;

    public float speedVertical = 4.5f;

    public float gravity = 15.0f;

    public float speedHorizontal = 0.5f;

    public float horizontalDrag = 0.5f;

    public float spawnZOffset = 0.15f;

    public float randomSpawnRange = 0.2f;

    public ManaSpawner(int value_to_spawn, Point tile)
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
        // Rebuilt only when nothing is pending, so re-queued pickups are not replaced by a full
        // new set.
        if (manaToSpawn == null)
        {
            manaToSpawn = new List<ManaSpawnPoint>();
            int remaining_value = valueToSpawn;

            if (onlySpawnCoins == false)
            {
                InitializeSpawnTable(manaToSpawn, ItemType.MANA_LARGE, 25, ref remaining_value);
                InitializeSpawnTable(manaToSpawn, ItemType.MANA_MEDIUM, 5, ref remaining_value);
            }

            InitializeSpawnTable(manaToSpawn, ItemType.MANA_SMALL, 1, ref remaining_value);

            itIsRespawn = false;
        }
    }

    private void InitializeSpawnTable(List<ManaSpawnPoint> spawn_table, ItemType item_type, int item_value, ref int value_to_spawn)
    {
        // Largest value first: 17 gives no large, 3 medium (2 left), then 2 small.
        // PickupInstantiator passes 5 to 24, below the threshold of 25, so that path makes no
        // MANA_LARGE.
        int count = value_to_spawn / item_value;
        value_to_spawn = value_to_spawn % item_value;

        for (int i = 0; i < count; i++)
        {
            spawn_table.Add(new ManaSpawnPoint(item_type, Vector3.zero));
        }
    }

    public void Spawn(Room room, Transform transform = null)
    {
        if (manaToSpawn == null)
        {
            Debug.Log("Warning ManaSpawner with no mana left is trying to spawn");
            return;
        }

        spawnedMana = new List<Pickup>();

        foreach (ManaSpawnPoint spawnPoint in manaToSpawn)
        {
            Pickup mana = ItemManager.Instance.GetItemPickup(spawnPoint.itemType, true);
            mana.Initialize(room, tile);

            if (itIsRespawn)
            {
                mana.transform.position = spawnPoint.position;
            }
            else
            {
                ItemSpawnEffect spawnEffect = mana.gameObject.AddComponent<ItemSpawnEffect>();
                SpriteRenderer spriteRenderer = mana.GetComponentInChildren<SpriteRenderer>();
                // Half the distance from the pickup's origin to the far z edge of its sprite; the
                // start point is moved back by it along z.
                float offsetZ = (spriteRenderer.bounds.max.z - mana.transform.position.z) / 2;
                mana.transform.position = new Vector3(tile.x, 0.0f, tile.y - offsetZ);
                // Defaults give a vertical speed of 3.6 to 5.4 and a horizontal speed of 0.4 to
                // 0.6.
                spawnEffect.speedY = Random.Range(speedVertical * (1.0f - randomSpawnRange), speedVertical * (1.0f + randomSpawnRange));
                spawnEffect.gravity = gravity;
                spawnEffect.direction = GetDirection();
                spawnEffect.directionalSpeed = Random.Range(speedHorizontal * (1.0f - randomSpawnRange), speedHorizontal * (1.0f + randomSpawnRange));
                spawnEffect.directionalDrag = horizontalDrag;
            }

            mana.onDispose.AddListener(OnManaPickup);
            mana.onDestroy.AddListener(OnManaPickupDestroyed);

            spawnedMana.Add(mana);
        }

        // Afterwards a second Spawn with nothing destroyed in between only logs a warning, and
        // itIsRespawn switches later spawns to saved positions.
        manaToSpawn.Clear();
        manaToSpawn = null;
        itIsRespawn = true;
    }

    void OnManaPickup(TileBehaviour sender)
    {
        // Only dispose events shrink this list; destroyed pickups are re-queued through the other
        // listener instead.
        spawnedMana.Remove(sender as Pickup);

        if (spawnedMana.Count == 0)
        {
            sender.Room.RemoveSpawner(this);
        }
    }

    void OnManaPickupDestroyed(TileBehaviour sender)
    {
        Pickup t = sender as Pickup;

        if (t != null)
        {
            if (manaToSpawn == null)
            {
                manaToSpawn = new List<ManaSpawnPoint>();
            }

            manaToSpawn.Add(new ManaSpawnPoint((ItemType)(StringSerializedEnum<ItemType>)t.item.itemType, t.transform.position));
        }
    }

    public void Unspawn()
    { }

    /// <summary>
    /// The same object is handed back, not a copy, so both references share state.
    /// </summary>
    public ISpawner Clone()
    {
        return this;
    }

    /// <summary>
    /// Nine entries are used up one at a time: a random heading in each 45-degree sector around the
    /// y axis plus one zero vector with no horizontal push. Once all nine are drawn the table is
    /// rebuilt.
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

    private class ManaSpawnPoint
    {
        public ItemType itemType;
        public Vector3 position;

        public ManaSpawnPoint(ItemType item_type, Vector3 position)
        {
            itemType = item_type;
            this.position = position;
        }
    }
}
