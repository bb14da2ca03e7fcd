using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utility;
using Utility.Audio;

public class BattleSceneManager : SceneManagerBase
{
    public BattleSettings defaultBattleSettings;
    public bool startGameManager;

    /// <summary>
    /// Only when no room is loaded does this register P1 and P2, set up Battle and listen for
    /// events. OnDestroy removes the listener in every case.
    /// </summary>
    protected override void Awake()
    {
        bool enabling_components = false;

        if (LevelManager.Instance.CurrentRoom == null)
        {
            FileHelper.ItReadsFromResources = loadFromResources;
            GameManager.Instance.TogglePlayer(Player.ID.P1);
            GameManager.Instance.TogglePlayer(Player.ID.P2);
            GameManager.Instance.Initialize(GameType.Battle, defaultBattleSettings.InstantiateManager());
            GameManager.Instance.GameEvent.AddListener(OnGameEvent);

            enabling_components= true;
        }

        base.Awake();

        if (enabling_components && startGameManager)
        {
            // Disabling the component in Awake means Unity never calls this Start. The music, item
            // distribution and ROOM_START below are then skipped.
            this.enabled = false;
            GameManager.Instance.Start();
        }
    }

    protected override void Start()
    {
        base.Start();

        AudioManager.Instance.Play(AudioTrigger.MUSIC_GAME);
        
        DistributeItems();
        
        // Battle rooms start after a 3-step countdown instead of at once.
        IngameUI.Instance.countdown.OnCountdownComplete.AddListener(OnCountDownComplete);
        IngameUI.Instance.countdown.StartCountdown(3);
    }

    private void OnCountDownComplete()
    {
        IngameUI.Instance.countdown.OnCountdownComplete.RemoveListener(OnCountDownComplete);
        GameManager.Instance.HandleGameEvent(GameEventType.ROOM_START);
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        GameManager.Instance.GameEvent.RemoveListener(OnGameEvent);
    }

    private void OnGameEvent(GameEventType evt, GameEventMessage msg)
    {
        switch (evt)
        {
            case GameEventType.PLAYER_DEATH:
                OnPlayerDeath(msg.Sender.GetComponent<Player>());
                break;
        }
    }
    
    private void OnPlayerDeath(Player player)
    {
        if (player != null)
        {   
        }
    }
    
    /// <summary>
    /// Items go into a third of the destructible spawners, then specials and jetpacks fill in. With
    /// 30 spawners: 10 gives 5 BOMB_UP and 5 FLAME_UP, three rounds of 4 reach 22, and 2 jetpacks
    /// reach 24. That puts 24 items on 30 tiles.
    /// </summary>
    private void DistributeItems()
    {
        int item_total;
        List<ItemType> item_table;
        
        // get all spawner tiles with the tile type "TileType.destructible"
        List<TileSpawner> tile_spawner_table = new List<TileSpawner>();
        foreach(TileSpawner tile_spawner in Room.MainGrid.TileSpawnerTable)
        {
            if (tile_spawner == null) continue;
            if (tile_spawner.TileType != TileType.DESTRUCTIBLE) continue;
            tile_spawner_table.Add(tile_spawner);
        }
        
        // create list of pickups based on the amount of tiles existent in the generated levels tileSpawnerTable
        item_total = tile_spawner_table.Count / 3; //Divide by 3 to increase chances of an empty spot
        item_table = new List<ItemType>(item_total);
        for(int i = 0; i < item_total; ++i)
        {
            // With an odd total, BOMB_UP gets one more than FLAME_UP.
            if(i % 2 == 0)
                item_table.Add(ItemType.BOMB_UP);
            else
                item_table.Add(ItemType.FLAME_UP);
        }
        
        //Fill remaining spots with items
        for(int i = 0; i < 3; ++i)
        {
            // A round of four can overshoot the spawner count. With 3 spawners, 1 item becomes 5,
            // and the loop below drops the 2 extras.
            if(item_table.Count < tile_spawner_table.Count)
            {
                item_table.Add(ItemType.SPECIAL_BOMB_NUCLEAR);
                item_table.Add(ItemType.SPECIAL_BOMB_REMOTE);
                item_table.Add(ItemType.TRAP);
                item_table.Add(ItemType.ROLL);
            }
            else
            {
                break;
            }
        }
        
        //Add last Item
        for(int i = 0; i < 2; ++i)
        {
            if(item_table.Count < tile_spawner_table.Count)
            {
                item_table.Add(ItemType.JETPACK);
            }
            else
            {
                break;
            }
        }
        
        // The loop ends when either list is empty. A destroyed instance is removed without using
        // up an item.
        while(0 < item_table.Count && 0 < tile_spawner_table.Count)
        {
            // Get random indexes
            int index_tile_spawner = UnityEngine.Random.Range(0, tile_spawner_table.Count);
            
            // get the tilespawner instance
            GameObject instance = tile_spawner_table[index_tile_spawner].Instance;
            
            // Check if the tilespawner object is null
            if(instance == null)
            {
                // instance was destroyed so tileSpawnerTable needs to be updated
                tile_spawner_table.RemoveAt(index_tile_spawner);
            }
            else
            {
                // reset index_Item
                int index_Item = UnityEngine.Random.Range(0, item_table.Count);
                
                // add the component to the tile Spawner that its containing, 
                // intializes all variables and start the pickup initialization   
                instance.AddComponent<PickupInstantiator>().Initialize(item_table[index_Item]);
                
                // remove tile spawner from list
                tile_spawner_table.RemoveAt(index_tile_spawner);
                
                // remove position from the list
                item_table.RemoveAt(index_Item);
            }
        }
    }
}
