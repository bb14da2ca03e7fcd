/*
 * Places a barrel on the player's tile when that tile is plain floor or a bridge and at least one
 * of the four orthogonal neighbours is traversable. GetSpawnableType turns the flag value in type
 * into a spawnable prefab. A PlayerBarrelSpawner carries that prefab and the player's id, is
 * registered on the current room's main grid, spawns the barrel, and a drop sound plays.
 */
using UnityEngine;

using Utility.Audio;

public class Barrel : SpecialItem
{
    /// <summary>
    /// Flags field, so the inspector can combine explosive kinds. GetSpawnableType matches only the
    /// exact values listed in its switch.
    /// </summary>
    [EnumFlags]
    public ExplosiveType type;

    public override bool Use(Player player)
    {
        if (player.GetTileType() == TileType.FLOOR ||
            player.GetTileType() == TileType.FLOOR_BRIDGE)
        {
            // Use returns false and places nothing unless at least one tile to the left, right,
            // below or above is traversable.
            if (player.IsTraversable(player.Tile.x - 1, player.Tile.y) ||
                    player.IsTraversable(player.Tile.x + 1, player.Tile.y) ||
                    player.IsTraversable(player.Tile.x, player.Tile.y - 1) ||
                    player.IsTraversable(player.Tile.x, player.Tile.y + 1))
            {
                PlayerBarrelSpawner player_barrel_spawner = new PlayerBarrelSpawner(player.Tile.x, player.Tile.y);

                player_barrel_spawner.Initialize(SpawnableManager.Instance.GetSpawnablePrefab(GetSpawnableType()).gameObject, player.Id);
                
                Room current_room = LevelManager.Instance.CurrentRoom;

                current_room.MainGrid.SetTileSpawner(player_barrel_spawner, true);

                player_barrel_spawner.Spawn(current_room.MainGrid);

                AudioManager.Instance.Play(AudioTrigger.PLAYER_DROP_BARREL);

                return (true);
            }
        }
        return (false);
    }



    private SpawnableType GetSpawnableType()
    {
        switch (type)
        {
            case ExplosiveType.EXPLOSIVE :
                return (SpawnableType.BARREL_EXPLOSIVE);

            case ExplosiveType.POWER:
                return (SpawnableType.BARREL_EXPLOSIVE_POWER);

            case ExplosiveType.NITRO:
                return (SpawnableType.BARREL_EXPLOSIVE_NITRO);

            // Only this exact pair of flags is matched. Any other mix, such as EXPLOSIVE together
            // with NITRO, and also no flags at all, falls to the default plain barrel.
            case ExplosiveType.POWER | ExplosiveType.NITRO:
                return (SpawnableType.BARREL_EXPLOSIVE_POWER_NITRO);

            default:
                return (SpawnableType.BARREL);

        }
    }
}
