/*
 * Spawnable asset whose GetPrefab always returns its single serialized prefab.
 */
using UnityEngine;

public class SpawnablePrefab : SpawnablePrefabBase
{
    public override TileBehaviour GetPrefab()
    {
        return this.prefab;
    }

    [SerializeField]
    private TileBehaviour prefab;
}
