/*
 * Runs a battle decided by survival. The base class ends each round when one player or none is
 * left. This class then adds a point to the survivor's score and shows the score dialog. On
 * BATTLE_ROUND_END, if a player's score has reached Settings.count the winner display closes the
 * match; otherwise GameManager.Start begins another round. Pickup spawner tiles are turned into
 * plain floor and never reach the base pool. Kills drop the victim's items near their spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LastManStandingManager : BattleManager
{
	private Dictionary<Player.ID, int> playerScore;
	
    public LastManStandingManager()
    {
        playerScore = new Dictionary<Player.ID, int>();
    }
    
    public override void Initialize(BattleSettings settings)
    {
        // Scores are reset on every Initialize, so a new match starts each player at zero.
        if (playerScore == null)
            playerScore = new Dictionary<Player.ID, int>();
        else
            playerScore.Clear();
        
        foreach(Player.ID id in GameManager.Instance.PlayerTable)
        {
            playerScore.Add(id, 0);
        }
        
        base.Initialize(settings);
    }
	
    public override bool HandleGameEvent(GameEventType evt, GameEventMessage msg)
    {
        switch (evt)
        {
            
            case GameEventType.PLAYER_SPAWN:
                {
                    PlayerEventMessage player_event;
                    if (msg.As<PlayerEventMessage>(out player_event))
                    {
                        // Adds players who join after Initialize. The break then lets the base add
                        // them to LivingPlayers.
                        if (!playerScore.ContainsKey(player_event.Sender.Id))
                            playerScore.Add(player_event.Sender.Id, 0);
                    }
                }
                break;
        case GameEventType.BATTLE_REGISTER_SPAWNER:
            {
                PickupSpawnTile spawner = msg.Sender.GetComponent<PickupSpawnTile>();
                // The spawner tile becomes floor and the event goes no further, so the base pickup
                // pool stays empty in this mode.
                LevelManager.Instance.CurrentRoom.SetTileType(spawner.Tile, TileType.FLOOR);
                return false;
            }
        case GameEventType.ROOM_START:
                UIBattle battle_ui = IngameUI.Instance as UIBattle;
                if (battle_ui != null)
                {
                    battle_ui.Initialize(playerScore, Settings);
                }
                break;
            case GameEventType.BATTLE_ROUND_END:
            {
                // Any score equal to Settings.count ends the match. For example, with a count of
                // 3, a player's third round win hands the event to the base. Otherwise
                // GameManager.Start begins the next round.
                foreach(int score in playerScore.Values)
                {
                    if (score == Settings.count)
                    {
                        battle_ui = IngameUI.Instance as UIBattle;
                        if(battle_ui != null)
                        {
                            battle_ui.battleDialog.gameObject.SetActive(false);
                            battle_ui.lastManStanding.Winner(null);
                            return base.HandleGameEvent(evt, msg);
                        }
                    }
                }

                GameManager.Instance.Start();
                break;
            }
            case GameEventType.PLAYER_KILLED:
                {
                    PlayerEventMessage player_event;

                    if (msg.As<PlayerEventMessage>(out player_event))
                    {
                        // Only drops items. The separate PLAYER_DEATH event still goes to the
                        // base, which updates LivingPlayers.
                        SpawnItemsOnDeath(player_event.Sender);
                    }

                    return false;
                }
        }

        return base.HandleGameEvent(evt, msg);
    }

    public override void Restart()
    {
        base.Restart();
    }

    /// <summary>
    /// Handles the round end.
    /// </summary>
    protected override void HandleRoundFinished(Player last_man_standing)
    {
        if (last_man_standing == null)
        {
            // A draw gives no point and starts no routine.
            Debug.Log("It's a draw!");
        }
        else
        {
            // Runs on the winner's component, because this manager cannot run coroutines itself.
            last_man_standing.StartCoroutine(RoundFinishedRoutine(last_man_standing));
        }
    }

    private IEnumerator RoundFinishedRoutine(Player last_man_standing)
    {
        // Camera focus on the round winner
        yield return FocusCameraOnPlayer(last_man_standing);

        // Set score for our round winner
        yield return (IngameUI.Instance as UIBattle).lastManStanding.Activate(last_man_standing);

        // Update score
        ++playerScore[last_man_standing.Id];

        // Fade the screen exiting the round
        UIBattle battle_ui = IngameUI.Instance as UIBattle;
        battle_ui.battleDialog.Enable(battle_ui.battleScore, new Vector2(200, 200), new DialogPage[0]);
        battle_ui.battleScore.AwardStar(last_man_standing);
    }
}
