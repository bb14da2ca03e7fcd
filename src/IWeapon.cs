/*
 * Read-only weapon view: owner, damage, chain, destroyed state and tile.
 */
using UnityEngine;

public interface IWeapon
{
    TileBehaviour Owner { get; }

    int Damage { get; }

    Chain Chain { get; }

    bool ItIsDestroyed { get; }

    Point Tile { get; }
}
