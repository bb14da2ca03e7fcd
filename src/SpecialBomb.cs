/*
 * Special-slot counterpart of the bomb item. It can be placed on the same tile types and equips
 * the detonator for detonator fuses. Its power is either the player's flame count or the fixed
 * power field, chosen by itUsesPlayerFlameCount.
 */
using UnityEngine;
using Utility.Audio;

public class SpecialBomb : SpecialItem
{
    public Bomb bombPrefab;
    /// <summary>
    /// Read only when itUsesPlayerFlameCount is false.
    /// </summary>
    public int power;
    public bool itUsesPlayerFlameCount = true;

    /// <summary>
    /// Reports the prefab's fuse, or DEFAULT when no prefab is assigned.
    /// </summary>
    public FuseType Fuse
    {
        get
        {
            if (this.bombPrefab != null)
            {
                return (bombPrefab.Fuse);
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
            // Equipping happens before the grid check, so the detonator is given even if the bomb
            // is not placed.
            player.Data.EquipItem(ItemManager.Instance.GetItem(ItemType.DETONATOR) as EquipableItem, 1);
        }

        BombSpawner bomb_spawner = new BombSpawner(player, player.Tile.x, player.Tile.y);

        // With flame count 3 and power 5, the bomb gets 3 when the flag is set and 5 when it is
        // cleared.
        bomb_spawner.Power = (itUsesPlayerFlameCount) ? (int)player.Data.Bomb.FlameCount : power;
        bomb_spawner.TimerTicks = (int)player.Data.Bomb.Timer;
        bomb_spawner.Initialize(bombPrefab.gameObject);
        bool spawned = LevelManager.Instance.CurrentRoom.MainGrid.SetTileSpawner(bomb_spawner, false);

        if(spawned == true)
        {
            AudioManager.Instance.Play(AudioTrigger.BOMB_USE);
            bomb_spawner.Spawn(LevelManager.Instance.CurrentRoom.MainGrid);
        }

        // Returns true even when the grid refused the spawner and no bomb spawned.
        return(true);
    }
}
