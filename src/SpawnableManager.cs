/*
 * Lazily created singleton that maps spawnable types to prefabs. BOMB_UP and FLAME_UP resolve to
 * item pickups from ItemManager. Every other type is looked up in a SpawnablePrefabContainer
 * loaded from Resources by Initialize, which must run before those lookups.
 */
using UnityEngine;

public class SpawnableManager
{
    private SpawnableManager()
    {
    }

    public static SpawnableManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SpawnableManager();
            }

            return instance;
        }
    }

    public void Initialize(string spawnable_path, string item_path)
    {
        this.spawnableTable = Resources.Load<SpawnablePrefabContainer>(spawnable_path);
    }

    public TileBehaviour GetSpawnablePrefab(SpawnableType type)
    {
        switch (type)
        {
            case SpawnableType.BOMB_UP:
                    // BOMB_UP maps to the BOMB item.
                    return ItemManager.Instance.GetItemPickup(ItemType.BOMB, true);
            case SpawnableType.FLAME_UP:
                    return ItemManager.Instance.GetItemPickup(ItemType.FLAME_UP, true);
            default:
                break;
        }

        return this.spawnableTable.GetPrefab(type);
    }

    private static SpawnableManager instance;
    private SpawnablePrefabContainer spawnableTable;
}
