/*
 * Spawner contract: initialize per room, spawn with an optional Transform, unspawn, and clone.
 */
using UnityEngine;

public interface ISpawner
{
    bool ItIsEnemySpawner { get; }

    void Initialize(Room room);

    void Spawn(Room room, Transform transform = null);

    void Unspawn();

    ISpawner Clone();
}
