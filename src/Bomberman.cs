/*
 * Unlocks a loadout item the first time a bomb detonates. It listens to game events only while not
 * achieved, and subscribes to the level's tile events on each room start; the first
 * BOMB_DETONATION unlocks the item and drops both listeners.
 */
using UnityEngine;

public class Bomberman : LoadoutAchievement
{
    public Bomberman(Profile profile, string name, string description, ItemType item_to_unlock) : base(profile, name, description, item_to_unlock)
    {
        if(!this.ItIsAchieved)
        {
            GameManager.Instance.GameEvent.AddListener(this.OnGameEvent);
        }
    }

    void OnGameEvent(GameEventType evt, GameEventMessage msg)
    {
        if(evt == GameEventType.ROOM_START)
        {
            LevelManager.Instance.TileEvent.AddListener(this.OnTileEvent);
        }
    }

    void OnTileEvent(TileEventType evt, TileBehaviour tile)
    {
        if (evt == TileEventType.BOMB_DETONATION)
        {
            UnlockAchievement();
            GameManager.Instance.GameEvent.RemoveListener(this.OnGameEvent);
            LevelManager.Instance.TileEvent.RemoveListener(this.OnTileEvent);
        }
    }
}
