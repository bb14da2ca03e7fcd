/*
 * Runs the shared rules of a battle match: a subclass supplies HandleRoundFinished, and the game
 * manager feeds events into HandleGameEvent, which subclasses extend and then pass on to this
 * base. Start resets shared data and calls NextRound, which loads level 0 and re-arms the round.
 * During play, PLAYER_SPAWN and PLAYER_DEATH keep LivingPlayers current, and the death that leaves
 * one or no players calls RoundFinished. Registered pickup spawners form an idle pool: ROOM_START
 * fills some of them, and every collected pickup starts a refill elsewhere. SpawnItemsOnDeath and
 * FocusCameraOnPlayer are helpers that subclasses call.
 */
using UnityEngine;
using Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public abstract class BattleManager : IGameManager
{
    /// <summary>
    /// Players still in the current round. PLAYER_SPAWN adds to it, PLAYER_DEATH removes from it,
    /// and NextRound empties it.
    /// </summary>
    public List<Player> LivingPlayers { get; private set; }

    public BattleSettings Settings { get; private set; }

    private LevelInfo levelInfo;
    private int playerLives;

    /// <summary>
    /// Set once per round by RoundFinished so later deaths cannot finish the round again; NextRound
    /// clears it.
    /// </summary>
    protected bool roundFinished;
    
    /// <summary>
    /// Idle spawners, with no item on them. It stays null until the first BATTLE_REGISTER_SPAWNER
    /// event, and ROOM_START and OnPickup both skip work while it is null.
    /// </summary>
    private List<PickupSpawnTile> pickupSpawnerTable;

    public BattleManager()
    {
        LivingPlayers = new List<Player>();
    }

    public virtual void Initialize(BattleSettings settings)
    {
        this.Settings = settings;

        if (settings != null)
        {
            // The LevelManager gets a one-entry level list, so the LoadLevel(0) in NextRound
            // always loads this level.
            LevelManager.Instance.Initialize(new LevelInfo[] { settings.levelInfo });
        }
        else
        {
            Debug.Log("No settings found for GameType.Battle");
        }
    }

    public virtual string Start()
    {
        LevelManager.Instance.GameType = GameType.Battle;
        AdventureData.Instance.Reset();

        // Start is also called by Restart, so players from an earlier match are dropped before the
        // new round begins.
        if (LivingPlayers != null) LivingPlayers.Clear();

        NextRound();

        return "Battle";
    }

    public virtual void StartRoom()
    {
    }

    public virtual void Restart()
    {
        Start();
    }

    public virtual void End()
    {
    }

    /// <summary>
    /// Returns false after PLAYER_DEATH and true for every other event. Subclasses that return
    /// early for an event keep it away from this base logic.
    /// </summary>
    public virtual bool HandleGameEvent(GameEventType evt, GameEventMessage msg)
    {
        switch (evt)
        {
            case GameEventType.ROOM_START:
                if (pickupSpawnerTable != null)
                {
                    // Fills one fewer spawner than there are players. For example, 4 players fill
                    // 3 random spawners. Each chosen spawner leaves the idle pool, so no spawner
                    // is picked twice, and the loop stops early if the pool runs out.
                    for (int i = 0; i < GameManager.Instance.PlayerTable.Count - 1; ++i)
                    {
                        if (pickupSpawnerTable.Count <= 0) break;

                        int r = UnityEngine.Random.Range(0, pickupSpawnerTable.Count);
                        SpawnItem(pickupSpawnerTable[r]);
                        pickupSpawnerTable.RemoveAt(r);
                    }
                }
                break;
            case GameEventType.BATTLE_REGISTER_SPAWNER:
                {
                    PickupSpawnTile spawner = msg.Sender.GetComponent<PickupSpawnTile>();
                    if (spawner == null) break;
                    if (pickupSpawnerTable == null)
                        pickupSpawnerTable = new List<PickupSpawnTile>();

                    // A spawner that registers again is ignored, so it cannot be in the pool
                    // twice.
                    if (pickupSpawnerTable.Contains(spawner)) break;
                    pickupSpawnerTable.Add(spawner);
                }
                break;
            case GameEventType.PLAYER_SPAWN:
            {
                Player player = msg.Sender.GetComponent<Player>();
                if (!LivingPlayers.Contains(player))
                {
                    LivingPlayers.Add(player);
                }
            }
                break;
            case GameEventType.PLAYER_DEATH:
            {
                Player player = msg.Sender.GetComponent<Player>();

                // Remove is true only for a player still in the list. A second death event for the
                // same player therefore changes nothing. One survivor wins, and if none are left
                // RoundFinished gets null.
                if (LivingPlayers.Remove(player))
                {
                    if (LivingPlayers.Count == 1)
                    {
                        RoundFinished(LivingPlayers[0]);
                    }
                    else if (LivingPlayers.Count == 0)
                    {
                        RoundFinished(null);
                    }
                }

                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The player's pickups, a non-default bomb, a special and ability items are pooled. At most
    /// items_to_spawn of them (1) drop on random floor tiles within 3 tiles of the player's spawn
    /// tile. player_items is the player's own PickupList, so the adds and removals below change it.
    /// </summary>
    protected void SpawnItemsOnDeath(Player player)
    {
        int items_to_spawn = 1;
        int depth = 3;
        List<Item> player_items = player.Data.PickupList;
        // Tiles around the spawn tile, up to depth 3 away. GetFloorTiles turns them back into room
        // coordinates and leaves out the spawn tile itself.
        TileType[,] neighbors = player.Room.GetTileNeighborhood(player.spawnTile.x, player.spawnTile.y, depth);
        List<Point> valid_tiles = GetFloorTiles(neighbors, depth, player);

        // Add pickups
        if (player.Data.Bomb.Item && (ItemType)player.Data.Bomb.Item.itemType != ItemType.BOMB)
        {
            player_items.Add(player.Data.Bomb.Item);
        }

        if (player.Data.Special.Item)
        {
            player_items.Add(player.Data.Special.Item);
        }

        if (player.Data.Ability.ItemTable != null)
        {
            for (int j = 0; j < player.Data.Ability.ItemTable.Count; ++j)
            {
                player_items.Add(player.Data.Ability.ItemTable[j]);
            }
        }

        // With items_to_spawn at 1, an empty pool makes this 0, so the loop below does not run.
        if (items_to_spawn > player_items.Count)
        {
            items_to_spawn = player_items.Count;
        }

        for (int i = 0; i < items_to_spawn; ++i)
        {
            int index = UnityEngine.Random.Range(0, player_items.Count);
            // Each chosen tile is taken out of valid_tiles, so two items never land on the same
            // tile.
            Point spawner_tile = valid_tiles[UnityEngine.Random.Range(0, valid_tiles.Count)];

            // Get the base pickup
            Pickup pickup_reference = ItemManager.Instance.GetItemPickup((ItemType)player_items[index].itemType, true);

            // ...then remove it from the array
            player_items.RemoveAt(index);

            // Initialize our pickup
            pickup_reference.Initialize(LevelManager.Instance.CurrentRoom, spawner_tile);

            // Remove it from the list of eligible pickup spawn tiles
            valid_tiles.Remove(spawner_tile);

            // Check if we have more spawnable tiles
            if (valid_tiles.Count == 0)
                break;
        }
    }
    
    /// <summary>
    /// Maps array index i to spawnTile.x - depth + i, and the same for j and y. With depth 3, index
    /// 0 maps to three tiles left of the spawn and index 3 to the spawn column itself.
    /// </summary>
    private List<Point> GetFloorTiles(TileType[,] neighbors, int depth, Player player)
    {   
        List<Point> floor_tiles = new List<Point>();
        
        for (int i = 0; i < neighbors.GetLength(0); ++i)
        {
            for (int j = 0; j < neighbors.GetLength(1); ++j)
            {
                if (neighbors[i, j] == TileType.FLOOR)
                {
                    int x = player.spawnTile.x - (depth - i);
                    int y = player.spawnTile.y - (depth - j);
                    floor_tiles.Add(new Point(x, y));
                }
            }
        }
        
        // The spawn tile is dropped so a dropped item does not sit where the player respawns.
        floor_tiles.Remove(player.spawnTile);
        return floor_tiles;
    }

    #region IGameManager Implementation

    /// <summary>
    /// <para>This method is used by Player to initialize it's properties.</para>
    /// </summary>
    public bool TryGetPropertyInitialValue(PropertyType property_type, out int value)
    {
        switch (property_type)
        {
            case PropertyType.HEALTH_MAXIMUM:
            case PropertyType.HEALTH:
                // HEALTH and HEALTH_MAXIMUM both start at the configured health. Any other
                // property reports 0 and returns false.
                value = Settings.health;
                
                break;
            default:
                value = 0;
                return false;
        }

        return true;
    }

    public List<EquipableItem> GetDefaultPassiveItemTable()
    {
        // Every battle player's default passive items are armor and jetpack, in that order.
        List<EquipableItem> item_table = new List<EquipableItem>();
        item_table.Add(ItemManager.Instance.GetItem(ItemType.ARMOR) as EquipableItem);
        item_table.Add(ItemManager.Instance.GetItem(ItemType.JETPACK) as EquipableItem);
        return item_table;
    }
    #endregion

    protected virtual void HandleGameWon(Player.ID player_id)
    {
        UIBattle battle_ui = UnityEngine.Object.FindObjectOfType<UIBattle>();
        
        // First deactivate battle score
        battle_ui.battleScore.gameObject.SetActive(false);
        
        // Now initialize the win dialog
        battle_ui.battleWinner.Initialize(player_id);
        
        // Subscribe to the dialog's on awards complete event
        battle_ui.pressToContinue.AddListener(delegate
        {
            SceneManager.LoadScene("MainMenu");
        });
    }

    protected void NextRound()
    {
        LivingPlayers.Clear();
        // The pool is emptied before the level loads, so only spawners that register after this
        // call take part in the round.
        if (pickupSpawnerTable != null) pickupSpawnerTable.Clear();
        AdventureData.Instance.Reset();
        // The spawnable pool is set up again before LoadLevel, so each round starts from the same
        // item data.
        SpawnableManager.Instance.Initialize("Prefab/Spawnables", "Items");
        LevelManager.Instance.LoadLevel(0);
        
        roundFinished = false;
    }

    protected void RoundFinished(Player last_man_standing)
    {
        if (roundFinished) return;
        // The flag is set before any players are frozen or the subclass is called, so re-entrant
        // calls return at once.
        roundFinished = true;

        foreach (Player player in LivingPlayers)
        {
            // Survivors are frozen so nothing changes while the round-end sequence plays.
            player.DisableMovement(Player.InputFlags.All);
        }

        HandleRoundFinished(last_man_standing);
    }

    protected abstract void HandleRoundFinished(Player last_man_standing);

    protected IEnumerator FocusCameraOnPlayer(Player player)
    {
        CameraTracking camera = LevelManager.Instance.Camera;
        float duration = .5f;
        float time = 0;

        // Camera tracking is turned off so it does not fight the scripted move. It stays off when
        // the routine ends.
        camera.enabled = false;
        Vector3 camera_position = camera.transform.position;

        while (time < duration)
        {
            yield return null;
            time += Time.deltaTime;
            // Eases the camera from where it started toward the player's zoom target over 0.5
            // seconds. The last assignment snaps it exactly onto the target, because the final
            // frame's time can pass the duration.
            camera.transform.position = Vector3.Lerp(camera_position, player.zoomInTarget.position, Easing.EaseInOut(time / duration));
        }

        camera.transform.position = player.zoomInTarget.position;
    }

    private IEnumerator RoundFinishedRoutine(Player last_man_standing)
    {
        CameraTracking camera = LevelManager.Instance.Camera;
        float duration = .5f;
        float time = 0;

        camera.enabled = false;
        Vector3 camera_position = camera.transform.position;

        while (time < duration)
        {
            yield return null;
            time += Time.deltaTime;
            camera.transform.position = Vector3.Lerp(camera_position, last_man_standing.zoomInTarget.position, Easing.EaseInOut(time / duration));
        }

        camera.transform.position = last_man_standing.zoomInTarget.position;

        // Waits for the last-man-standing display before handing the round result to the subclass.
        yield return (IngameUI.Instance as UIBattle).lastManStanding.Activate(last_man_standing);
        HandleRoundFinished(last_man_standing);
    }

    private void SpawnItem(PickupSpawnTile pickup_spawner)
    {
        // r is in the range 0 to 99. Values below 70 give flame-up or bomb-up, each equally
        // likely. Values above 70 draw from the rarer list, where molotov appears twice and so has
        // 2 chances in 11.
        int r = UnityEngine.Random.Range(0, 100);

        if (r < 70)
        {
            ItemType[] items = new ItemType[]
            {
                ItemType.FLAME_UP
                , ItemType.BOMB_UP
            };

            pickup_spawner.SpawnItem(items[UnityEngine.Random.Range(0, items.Length)]);
        }
        else if (r > 70)
        {
            ItemType[] items = new ItemType[]
            {
                ItemType.JUMP, ItemType.ROLL
                , ItemType.COLT, ItemType.TRAP
                , ItemType.SHOTGUN
                , ItemType.SPECIAL_BOMB_NUCLEAR
                , ItemType.MOLOTOV, ItemType.MOLOTOV
                , ItemType.BOMB_POWER, ItemType.BOMB_NITRO
                , ItemType.SPEED_BOOST_SMALL
            };
            
            pickup_spawner.SpawnItem(items[UnityEngine.Random.Range(0, items.Length)]);
        }
        
        // Listens for this spawner's item being collected so OnPickup can start the next refill.
        pickup_spawner.OnPickup.AddListener(OnPickup);
    }
    
    private void OnPickup(PickupSpawnTile pickup_spawner)
    {
        // The listener is removed first so that one spawner cannot trigger two refills.
        pickup_spawner.OnPickup.RemoveListener(OnPickup);
        
        // With no idle spawner, the one just emptied is refilled. Otherwise a random idle spawner
        // is filled and the emptied one joins the pool, so the number of filled spawners stays the
        // same.
        if (pickupSpawnerTable.Count == 0)
        {
            SpawnItem(pickup_spawner);
        }
        else
        {
            int index = UnityEngine.Random.Range(0, pickupSpawnerTable.Count);
            SpawnItem(pickupSpawnerTable[index]);
            pickupSpawnerTable.RemoveAt(index);
            pickupSpawnerTable.Add(pickup_spawner);
        }
    }
}
