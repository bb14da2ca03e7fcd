/*
 * Sets up and runs an adventure game. Start initializes spawnables, marks the level type, resets
 * the shaman powerup and adventure data, loads the first level and returns the scene name to open.
 * Finish and game-over events load their end screens.
 */
using System.Collections.Generic;
using UnityEngine;


public class AdventureManager : IGameManager
{
    public string Start()
    {
        SpawnableManager.Instance.Initialize("Prefab/Spawnables", "Items");
        LevelManager.Instance.GameType = GameType.Adventure;

		//Reset all powerups
		ShamanCall.itWasActivated = false;
		
		//Reset goods
		AdventureData.Instance.Reset();

        // A failed NextLevel is only logged, and Start still returns the "Game" scene.
        if (!LevelManager.Instance.NextLevel())        
            Debug.LogError("It seems the LevelManager is not properly initialized. Unable to load next level.");    

        return "Game";
    }

    public void End()
    {
    }

    public bool HandleGameEvent(GameEventType type, GameEventMessage sender)
    {
        switch (type)
        {
            case GameEventType.GAME_FINISHED: PersistentUI.Instance.LoadGameScene("DemoEndScreen", true); break;
            case GameEventType.GAME_OVER: PersistentUI.Instance.LoadGameScene("GameOverScreen", true); break;
        }

        // True is returned for every event type, including ones the switch ignores.
        return true;
    }

    /// <summary>
    /// Only HEALTH and HEALTH_MAXIMUM get a value (3); any other property reports 0 and false.
    /// </summary>
    public bool TryGetPropertyInitialValue(PropertyType property_type, out int value)
    {
        switch (property_type)
        {
            case PropertyType.HEALTH_MAXIMUM: 
            case PropertyType.HEALTH: value = 3; break;
            default: value = 0;
                return false;
        }

        return true;
    }

    public List<EquipableItem> GetDefaultPassiveItemTable()
    {
        var table = new List<EquipableItem>();        
        table.Add(ItemManager.Instance.GetItem(ItemType.RISING_BOMB) as EquipableItem);
        return table;
    }
}
