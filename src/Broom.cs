/*
 * While equipped, listens to game events and, when a room is cleared, disposes every destructible
 * tile instance on the current room's main grid. Equip subscribes and Unequip unsubscribes, so
 * each equip needs a matching unequip to remove the listener.
 */
using UnityEngine;
using Utility.Audio;

public class Broom : EquipableItem
{
    public override bool Equip(PlayerData player_data, EquipableItem currently_equiped_item, int currently_equiped_amount)
    {
        GameManager.Instance.GameEvent.AddListener(OnGameEvent);

        return true;
    }

    public override void Unequip()
    {
        GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);
    }

    private void OnGameEvent(GameEventType evt, GameEventMessage msg)
    {
        if (evt == GameEventType.ROOM_CLEARED)
        {
            TileGrid grid = LevelManager.Instance.CurrentRoom.MainGrid;

            foreach (TileSpawner ts in grid.TileSpawnerTable)
            {
                // Empty spawner slots and spawners that no longer have an instance are skipped.
                if ((ts == null) || (ts.Instance == null))
                {
                    continue;
                }

                if (ts.TileType == TileType.DESTRUCTIBLE)
                {
                    ts.Instance.GetComponent<TileGridBehaviour>().Dispose();
                }
            }
        }
    }
}
