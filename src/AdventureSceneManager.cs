using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Utility;
using Utility.Audio;

/// <summary>
/// Drives a story-mode room: music, boss intro, fades, exits and game over. Start fetches the
/// required LevelAudioManager.
/// </summary>
[RequireComponent(typeof(LevelAudioManager))]
public class AdventureSceneManager : SceneManagerBase
{
	[HideInInspector]
	public GameObject mainMenuUI;
	
	public SimpleAnimatorController introAnimationController;
	public BossDialogue bossDialogue;
	// The talk with each level's boss, by PlayerLevel as the DefeatBoss achievements count levels:
	// one line of the talk per line, in a file named after the boss's BossDialogue.CHARACTER.
	public TextAsset[] bossDialogueTable;
	public DownSampleFade roomFadeEffect;
	
	public GameObject introPrefab;
	
	public AdventureUI UIManager { get; private set; }
	
	public List<Player> PlayerTable { get; private set; }

	private LevelAudioManager levelAudioManager;


	/// <summary>
	/// With no current room loaded, the Adventure game manager is set up here, before base.Awake
	/// runs.
	/// </summary>
	protected override void Awake()
	{		
		mainMenuUI = GameObject.Find("MainMenu");
		
		if (LevelManager.Instance.CurrentRoom == null)
		{
			GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());
		}
		
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
		PlayerTable = new List<Player>(FindObjectsOfType<Player>());
		
		levelAudioManager = GetComponent<LevelAudioManager>();
		
		GameManager game_manager = GameManager.Instance;
		game_manager.GameEvent.AddListener(OnGameEvent);
		
		UIManager = FindObjectOfType<AdventureUI>();
		
		if (AdventureData.Instance.ResurrectionItem != null)
		{
			ResurrectPlayer(AdventureData.Instance.ResurrectionItem);
		}
		
		// Only locking rooms listen for the cleared event. OnDestroy removes the listener in every
		// case.
		if (Room.ItLocks)
		{
			// Subscribe to LevelManager.RoomClearedEvent
			LevelManager.Instance.RoomClearedEvent.AddListener(OnRoomCleared);
		}
		
		// A boss room with enemies plays its own intro. That routine starts the boss music and
		// raises ROOM_START, so the level music and fade are skipped.
		if (Room.ItIsBossRoom && 0 < Room.EnemyCount)
		{
			StartCoroutine(BossIntroRoutine(Room));
		}
		else
		{
			levelAudioManager.PlayLevelMusic();
			
			// With a fade, ROOM_START waits for StartRoom after the fade-in. Intro rooms, or
			// scenes with no fade, start at once.
			if (roomFadeEffect != null && !Room.ItIsIntro)
			{
				roomFadeEffect.OnFadeCompleted.AddListener(StartRoom);
				roomFadeEffect.fadeIn();
			}
			else
			{
				game_manager.HandleGameEvent(GameEventType.ROOM_START);
			}
		}

		
		if (Room.ItIsIntro)
			Instantiate(introPrefab);


		// ROOM_LOADED is raised one frame later, after this Start has finished.
		StartCoroutine(OnRoomLoaded());
	}
	
    // Used to check if player has moved to another tile
    // I'm not using triggers because the algorithm for certain
    // kinds of tiles (that impact the player position) would be
    // really twisted
    private void Update()
    {
        // Get local reference to the player object
        Player player = LevelManager.Instance.Player;

        // If the player has changed tiles update the proper info
        if (player.UpdateTile)
        {
            LevelManager levelManager = LevelManager.Instance;

            levelManager.CurrentRoom.UpdateBuildings(player);
            levelManager.OnPlayerEvent(PlayerEventType.MOVE, player);
        }
    }
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		LevelManager.Instance.RoomClearedEvent.RemoveListener(OnRoomCleared);
	}
	
	private IEnumerator OnRoomLoaded()
	{
		yield return null;
		GameManager.Instance.HandleGameEvent(GameEventType.ROOM_LOADED);
	}
	
	private void ResurrectPlayer(IResurrectionItem resurrection_item)
	{
		AdventureData.Instance.ResurrectionItem = null;
	}
	
	/// <summary>
	/// Depth 0 tests only the given tile. Depths 1 to 4 pick a random floor tile from the
	/// neighbourhood, and depth 5 or more falls back to the room's player spawn, so recursion
	/// always ends. Array indices map to tiles through gap: a 5-wide array gives gap 2, so index 0
	/// is tile_x - 2 and index 4 is tile_x + 2.
	/// </summary>
	private Point GetRandomFloorTileInNeighborhood(int tile_x, int tile_y, int depth)
	{
		// Check if the tile at depth 0 is a floor tile
		// and return it if it is
		if (depth == 0)
		{
			if (LevelManager.Instance.CurrentRoom.GetTileType(tile_x, tile_y) == TileType.FLOOR)
			{
				return new Point(tile_x, tile_y);
			}
		}
		
		// Just for laughs, I'm restricting the depth to 5 tiles
		else if (depth < 5)
		{
			// Get the neighborhood as a 2d array with a width of 2 * depth and a height of 2 * depth
			TileType[,] neighbors = LevelManager.Instance.CurrentRoom.MainGrid.GetTileNeighborhood(
				tile_x, tile_y, depth);
			
			// Table to store all free floor tiles
			List<Point> floor_tiles = new List<Point>();
			
			// gap stands for the value needed to get from the dimension to it's radius (plus one).
			// For example gap at depth value 1, is 1: 1 is the length of one radius of a 1x1 grid
			// gap at depth value 2, is 2: 2 is the length of one radius of a 2x2 grid
			// gap at depth value 3 is 3: 3 is the length of one radius of a 3x3 grid - the center tile
			int gap = neighbors.GetLength(0) / 2;
			
			// Iterate through all neighbor tiles
			for (int i = 0; i < neighbors.GetLength(0); ++i)
			{
				for (int j = 0; j < neighbors.GetLength(1); ++j)
				{
					// Check if the current tile is a floor tile
					if (neighbors[i, j] == TileType.FLOOR)
					{
						// Add the tile to floor_tiles. The tile will be neighbors.length
						// tiles distant to the initial tile 
						floor_tiles.Add(new Point(tile_x + i - gap, tile_y + j - gap));
					}
				}
			}
			
			// If we found any floor tiles return a random one
			if (floor_tiles.Count > 0)
			{
				return floor_tiles[UnityEngine.Random.Range(0, floor_tiles.Count)];
			}
		}
		
		// If we didn't find any floor tile we are at max depth,
		// meaning something is really wrong. Return the default
		// spawn
		else
		{
			return new Point(LevelManager.Instance.CurrentRoom.PlayerSpawnPosition);
		}
		
		// If the current tile is not a floor and the maximum search depth is not 5
		// search at depth + 1
		return GetRandomFloorTileInNeighborhood(tile_x, tile_y, ++depth);
	}

    private IEnumerator BossIntroRoutine(Room room)
    {
        //Set BossIntroAnimation options
        introAnimationController.gameObject.GetComponent<BossIntro>().SetPortrait(room);
        introAnimationController.Play("BossEncounter");

		AudioManager.Instance.Stop(AudioChannelID.Music);
        AudioManager.Instance.Play(AudioTrigger.BOSS_INTRO);

        // Boss music and the room start wait for the full length of the intro clip, then for the talk.
        yield return new WaitForSeconds(introAnimationController.CurrentAnimationClip.length);

        // A room play-tested from the editor has no level (-1), so no talk.
        int level = LevelManager.Instance.PlayerLevel;
        if (0 <= level && level < bossDialogueTable.Length)
        {
            BossDialogue boss_dialogue = Instantiate(bossDialogue);
            boss_dialogue.thisBoss = (BossDialogue.CHARACTER)Enum.Parse(typeof(BossDialogue.CHARACTER), bossDialogueTable[level].name);
            yield return StartCoroutine(boss_dialogue.StartDialogue(LevelManager.Instance.Player, level, new List<string>(bossDialogueTable[level].text.Split('\n'))));
        }

        AudioManager.Instance.Play(AudioTrigger.MUSIC_BOSS);
		GameManager.Instance.HandleGameEvent(GameEventType.ROOM_START);
    }
	
	private IEnumerator DisableMenu()
	{
		yield return 0;
		Destroy(mainMenuUI);
	}
	
	/// <summary>
	/// A null living_player means a draw. Battle waits 2 s, shows the panel, fades over 4 s and
	/// loads MainMenu. Other modes wait 2 s and then raise GAME_OVER.
	/// </summary>
	public IEnumerator GameOver(Player living_player)
	{
		GameType game_type = LevelManager.Instance.GameType;
		
		if (game_type == GameType.Battle)
		{
			// Get the reference to the DeathMatchUIManager
			DeathMatchUIManager uiManager = GetComponent("DeathMatchUIManager") as DeathMatchUIManager;
			
			// Make the game Over panel visible
			float time = 0;
			float duration = 2f;
			while (time < duration)
			{
				time += Time.deltaTime;
				yield return null;
			}
			
			uiManager.gameOverPanel.SetActive(true);
			
			// Get the text component of the panel
			UnityEngine.UI.Text gameOverText = uiManager.gameOverPanel.GetComponentInChildren<UnityEngine.UI.Text>();
			
			// Check if its a draw
			if (living_player == null)
				gameOverText.text = "DRAW";
			else
				gameOverText.text = "PLAYER " + living_player.controllerId + " WINS";
			
			// Fade the game over panel to black
			yield return StartCoroutine(uiManager.Fade(4f, 0));
			
			// Return to the main menu
			SceneManager.LoadScene("MainMenu");
		}
		else
		{
			yield return new WaitForSeconds(2.0f);
			
			GameManager.Instance.HandleGameEvent(GameEventType.GAME_OVER);
		}
	}
	
	private void OnGameEvent(GameEventType type, GameEventMessage msg)
	{
		switch(type)
		{
		case GameEventType.PLAYER_DEATH:
			StartCoroutine(GameOver(msg.Sender.GetComponent("Player") as Player));
			break;
		case GameEventType.BATTLE_WON:
			LevelManager.Instance.CurrentRoom.Unlock();
			break;
		case GameEventType.PLAYER_EXIT:
            //Pass the exit position tile for the next room from the spot the player went into
            Player player = msg.Sender.GetComponent("Player") as Player;

            // Exits are only handled when the sender carries a Player component.
            if (player != null)
            {
                ExitRoom(player.Tile);
            }
			break;
		}
	}
	
	/// <summary>
	/// In multiplayer, the game ends only once at most one player is alive. The last one alive is
	/// the winner, and null means nobody survived. In single player, winner stays null.
	/// </summary>
	public void HandlePlayerDeath(Player player)
	{
		Player winner = null;
		
		if (GameManager.Instance.IsMultiplayer)
		{
			int living_players = 0;
			
			foreach (Player current in PlayerTable)
			{
				if (current.IsAlive)
				{
					winner = current;
					++living_players;
				}
			}
			
			// If there is more than one player still alive, we do nothing
			if (living_players > 1)
				return;
		}
		
		StartCoroutine(GameOver(winner));
	}
	
	private void OnRoomCleared()
	{
		// Let the current room know it is cleared
		LevelManager.Instance.CurrentRoom.Unlock();
	}
	
	private void StartRoom()
	{
		// This is a one-shot listener, so later fades don't start the room again.
		roomFadeEffect.OnFadeCompleted.RemoveListener(StartRoom);
        if (LevelManager.Instance.GameType == GameType.Battle)
        {
            UIManager.countdown.OnCountdownComplete.AddListener(OnCountDownComplete);
            // Battle rooms start after a 3-step countdown instead of at once.
            UIManager.countdown.StartCountdown(3);
        }
        else
        {
            GameManager.Instance.HandleGameEvent(GameEventType.ROOM_START);
        }
	}
    private void OnCountDownComplete()
    {
        UIManager.countdown.OnCountdownComplete.RemoveListener(OnCountDownComplete);
        GameManager.Instance.HandleGameEvent(GameEventType.ROOM_START);
    }

    public void ExitRoom(Point exit_tile)
	{
		// The room records the exit tile before the scene reload begins.
		LevelManager.Instance.CurrentRoom.ExitRoom(exit_tile);
		
		StartCoroutine(ExitRoomAsync());
	}
	
	private IEnumerator ExitRoomAsync()
	{
		if (roomFadeEffect != null)
		{
			// In this scenario we are exiting into another level
			// We want to block the scene load until the game fade
			// effect is finished
			AsyncOperation async_operation = SceneManager.LoadSceneAsync("Game");
			// While activation is off, Unity's async load stops at progress 0.9. That is why the
			// loop below waits for 0.9 rather than 1.
			async_operation.allowSceneActivation = false;
			
			// Fade to black, this will take a while
			roomFadeEffect.fadeOut();
			
			// check if the thread has finished
			while (async_operation.progress < 0.9f)
			{
				yield return null;
			}
			
			// Check if the fade is done
			while(roomFadeEffect.IsFading)
			{
				yield return null;
			}
			
			// Activate the scene
			async_operation.allowSceneActivation = true;
		}
		else
		{
			// Without a fade effect, the scene loads synchronously.
			SceneManager.LoadScene("Game");
		}
	}
}
