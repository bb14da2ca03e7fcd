/*
 * Asset base class that pairs a spawnable type with a way of choosing its prefab.
 */
using UnityEngine;

public abstract class SpawnablePrefabBase : ScriptableObject
{
    public SpawnableType type;

    public abstract TileBehaviour GetPrefab();
}
