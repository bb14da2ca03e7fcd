/*
 * Asset listing spawnable entries. GetPrefab returns the prefab of the first entry whose type
 * matches, skips null entries with a warning, and returns null when nothing matches.
 */
using UnityEngine;

public class SpawnablePrefabContainer : ScriptableObject
{

    public TileBehaviour GetPrefab(SpawnableType spawnable_type)
    {
        foreach (var prefab in this.spawnablePrefabTable)
        {
            if (prefab == null)
            {
                Debug.LogWarning("Null entry found on SpawnablePRefabContainer " + this.name);
                continue;
            }

            if (prefab.type == spawnable_type)
                return prefab.GetPrefab();
        }

        return null;
    }

    [SerializeField]
    private SpawnablePrefabBase[] spawnablePrefabTable;
}
