/*
 * Drops a bomb built from bombPrefab on the player's tile when that tile is floor, path, an open
 * door, an enemy-blocking tile or a bridge. The spawner takes its power from the player's flame
 * count and its timer ticks from the player's bomb timer. It is registered on the current room's
 * main grid and spawned only if registration succeeds. A detonator fuse also equips the detonator
 * item, so the player has something to trigger the bomb with.
 */
using UnityEngine;
using Utility.Audio;

public class Bombs : ActiveItem
{
    public Bomb bombPrefab;

    /// <summary>
    /// Reports the prefab's fuse, or DEFAULT when no prefab is assigned.
    /// </summary>
    public FuseType Fuse
    {
        get
        {
            if (this.bombPrefab != null)
            {
                return(bombPrefab.Fuse);
            }
            else
            {
                return (FuseType.DEFAULT);
            }
        }
    }

    public override bool Use(Player player)
    {
        switch (player.GetTileType())
        {
            case TileType.FLOOR:
            case TileType.PATH:
            case TileType.DOOR_OPEN:
            case TileType.BLOCKS_ENEMY:
            case TileType.FLOOR_BRIDGE:
                return (spawnBomb(player));
        }
        return(false);
    }

    private bool spawnBomb(Player player)
    {
        // in case of detonator, we have to equip it!!!!
        if(bombPrefab.Fuse == FuseType.DETONATOR)
        {
            // The detonator is equipped before the grid accepts the spawner, so this still happens
            // when the bomb is not placed.
            player.Data.EquipItem(ItemManager.Instance.GetItem(ItemType.DETONATOR) as EquipableItem, 1);
        }

        BombSpawner bomb_spawner = new BombSpawner(player, player.Tile.x, player.Tile.y);

        bomb_spawner.Power = (int)player.Data.Bomb.FlameCount;
        bomb_spawner.TimerTicks = (int)player.Data.Bomb.Timer;
        bomb_spawner.Initialize(bombPrefab.gameObject);
        bool spawned = LevelManager.Instance.CurrentRoom.MainGrid.SetTileSpawner(bomb_spawner, false);

        if(spawned == true)
        {
            AudioManager.Instance.Play(AudioTrigger.BOMB_USE);
            bomb_spawner.Spawn(LevelManager.Instance.CurrentRoom.MainGrid);
        }

        // Returns true even when SetTileSpawner returned false; in that case no sound plays and no
        // bomb spawns.
        return(true);
    }
}
