/*
 * Places spawnCount random spawnables spread evenly over a room's floor tiles. The first Spawn
 * lists the floor tiles in row-major order, splits them into spawnCount equal runs, takes the
 * middle tile of each run, and gives each tile a random spawnable type. That layout is kept and
 * reinstantiated on later Spawn calls. A disposed instance's entry is dropped so it is not spawned
 * again, while Unspawn destroys live instances but keeps the layout. Clone copies the types and
 * count but not the layout, so a clone computes its own placement.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpawnRandom : ISpawner
{
    public bool ItIsEnemySpawner
    {
        get { return false; }
    }

    void OnDestroy()
    {
        if (this.spawnablePrefabTable != null)
        {
            foreach (var prefab_instance_pair in this.spawnablePrefabTable)
            {
                prefab_instance_pair.instance = null;
            }
        }
    }

    public void Initialize(Room room)
    {
    }

    public void Spawn(Room room, Transform parent)
    {
        if (this.spawnableTypeTable != null && this.spawnableTypeTable.Length > 0)
        {
            if (this.spawnablePrefabTable == null)
            {
                // We have to create a new set of prefabs for each room.
                List<Point> floor_tile_table = new List<Point>();

                // Count all floor tiles first to get the correct number per spawnable type.
                for (int i = 0; i < room.TileTable.Length; i++)
                {
                    if (room.TileTable[i] == TileType.FLOOR)
                        floor_tile_table.Add(new Point(i % room.Width, i / room.Width)); // Cache floor tiles position.
                }

                this.spawnablePrefabTable = new List<SpawnablePrefab>();

                // Example: 20 floor tiles and spawnCount 4 give runs of 5 and an offset of 2, so
                // the picked indices are 2, 7, 12 and 17. With 3 floor tiles and a count of 4, the
                // run length is 0, so every entry lands on the first floor tile. spawnCount must
                // be positive, because zero makes this division throw.
                int equal_spawn_area = floor_tile_table.Count / this.spawnCount;
                int additional_offset = equal_spawn_area / 2;

                for (int i = 0; i < this.spawnCount; ++i)
                {
                    var spawnable_prefab = new SpawnablePrefab();
                    // Get a Point from assigned tile table based on equal intervals.
                    spawnable_prefab.tile = floor_tile_table[i * equal_spawn_area + additional_offset];
                    // Get a random prefab from all prefabs in list.
                    spawnable_prefab.prefab = SpawnableManager.Instance.GetSpawnablePrefab(this.spawnableTypeTable[UnityEngine.Random.Range(0, this.spawnableTypeTable.Length)]);
                    this.spawnablePrefabTable.Add(spawnable_prefab);
                }
            }

            foreach (var prefab_instance_pair in this.spawnablePrefabTable)
            {
                TileBehaviour clone = Object.Instantiate(prefab_instance_pair.prefab);
                clone.onDispose.AddListener(OnDisposeInstance);
                clone.transform.parent = parent;

                if (clone != null)
                    clone.Initialize(room, prefab_instance_pair.tile);

                // Storing the instance lets Unspawn destroy it and lets OnDisposeInstance find the
                // entry that belongs to a disposed sender.
                prefab_instance_pair.instance = clone;
            }
        }
    }

    public void Unspawn()
    {
        for (int i = 0; i < this.spawnablePrefabTable.Count; ++i)
        {
            var prefab_instance_pair = this.spawnablePrefabTable[i];

            if (prefab_instance_pair.instance != null)
            {
                Object.Destroy(prefab_instance_pair.instance.gameObject);
                prefab_instance_pair.instance = null;
            }
        }
    }

    public ISpawner Clone()
    {
        return new SpawnRandom()
        {
            spawnableTypeTable = this.spawnableTypeTable.DeepClone(),
            spawnCount = this.spawnCount
        };
    }

    public void OnDisposeInstance(TileBehaviour sender)
    {
        for (int i = 0; i < this.spawnablePrefabTable.Count; ++i)
        {
            var prefab_instance_pair = this.spawnablePrefabTable[i];

            if (prefab_instance_pair.instance == sender)
            {
                // Only the first matching entry is removed, and the loop stops so later indices
                // are not skipped by the shifted list.
                this.spawnablePrefabTable.RemoveAt(i);
                break;
            }
        }
    }

    [SerializeField]
    private SpawnableType[] spawnableTypeTable;
    [SerializeField]
    private int spawnCount;

    private class SpawnablePrefab
    {
        public TileBehaviour prefab;
        public TileBehaviour instance;
        public Point tile;
    }

    private List<SpawnablePrefab> spawnablePrefabTable;
}
