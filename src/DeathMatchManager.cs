/*
 * Runs a kill-count battle. Each kill of another player adds one point to a per-player score
 * table, and the first player to reach Settings.count points ends the round. Dead players respawn
 * straight away with their score kept, so the base class's last-survivor logic never sees
 * PLAYER_KILLED or PLAYER_DEATH here. A round end stores the winner and shows the score dialog.
 * The later BATTLE_ROUND_END event then focuses the camera on that winner and shows the winner
 * display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeathMatchManager : BattleManager
{
	/// <summary>
	/// Kills per player id, made in Initialize with a zero for each player in the game manager's
	/// table.
	/// </summary>
	private Dictionary<Player.ID, int> playerScoreTable;
	
	private Player winner;

    public override void Initialize(BattleSettings settings)
    {
        // The base call comes first, so the level is set up before the score table is filled.
        base.Initialize(settings);

        playerScoreTable = new Dictionary<Player.ID, int>();

        foreach(Player.ID id in GameManager.Instance.PlayerTable)
        {
            playerScoreTable.Add(id, 0);
        }
    }

    public override bool HandleGameEvent(GameEventType evt, GameEventMessage msg)
    {
        switch (evt)
        {
            case GameEventType.ROOM_START:
                UIBattle battle_ui = IngameUI.Instance as UIBattle;
                if (battle_ui != null)
                {
                    // Passes the score table itself, not a copy, to the UI. Execution then falls
                    // through to the base, which fills the pickup spawners.
                    battle_ui.Initialize(playerScoreTable, Settings);
                }
                break;
            case GameEventType.PLAYER_KILLED:
                {
                    PlayerEventMessage player_event;

                    if (msg.As<PlayerEventMessage>(out player_event))
                    {
                        Player player = player_event.Murderer.GetComponent<Player>();

                        if (player != null)
                        {
                            // If the murderer is someone else we update the score
                            if (player != player_event.Sender)
                            {
                                // This may seem redundant, but we increase the score value because playerData would be saved
                                // in the same state we send it in battle upon entering a new game session, so we increase it
                                // for consistency purposes
                                player.Data.IncreaseValue(PropertyType.SCORE, 1);
                                // The score reaches the limit exactly, since each kill adds one.
                                // For example, with Settings.count at 5, the fifth kill ends the
                                // round.
                                playerScoreTable[player.Id]++;

                                if (playerScoreTable[player.Id] == Settings.count)
                                {
                                    RoundFinished(player);
                                }
                            }
                            else // Murder is themselves, apparently they performed the SKYLLY HOP
                            {
                                // A self-kill earns no point and instead drops the player's items
                                // near their spawn tile.
                                SpawnItemsOnDeath(player_event.Sender);
                            }
                        }
                    }

                    return false;
                }
            case GameEventType.PLAYER_DEATH:
                {
                    PlayerEventMessage player_event;

                    // After the round ends, dead players stay down.
                    if (!roundFinished && msg.As<PlayerEventMessage>(out player_event))
                    {
                        // The score is saved before Respawn and written back afterwards, so
                        // respawning does not lose kills.
                        int score = (int)player_event.Sender.Data.Score;
                        player_event.Sender.Respawn();
                        player_event.Sender.Data.Score.Value = score;
                        IngameUI.Instance.InitializePlayer(player_event.Sender);
                    }
                    
                    // Returns before the base handler, so LivingPlayers never shrinks and the base
                    // cannot end the round.
                    return false;
                }
            case GameEventType.BATTLE_ROUND_END:
                (IngameUI.Instance as UIBattle).battleDialog.gameObject.SetActive(false);
                // Uses the winner stored by HandleRoundFinished, and runs the coroutine on that
                // player's component.
                winner.StartCoroutine(HandleWinner(winner));
                break;
        }

        return base.HandleGameEvent(evt, msg);
    }

    /// <summary>
    /// Handles the round end.
    /// </summary>
    protected override void HandleRoundFinished(Player winner)
    {
        this.winner = winner;

        UIBattle battle_ui = IngameUI.Instance as UIBattle;
        
        // Fade the screen exiting the round
        battle_ui.battleDialog.Enable(battle_ui.battleScore, new Vector2(200, 200), new DialogPage[0]);
        battle_ui.battleScore.AwardStars(playerScoreTable, winner);
    }

    protected IEnumerator HandleWinner(Player winner)
    {
        if (!winner.IsAlive)
        {
            // A winner who died on the winning frame is brought back but kept still for the camera
            // focus.
            winner.Respawn();
            winner.DisableMovement(Player.InputFlags.All);
        }

        // Camera focus on the round winner
        yield return FocusCameraOnPlayer(winner);

        UIBattle battle_ui = IngameUI.Instance as UIBattle;

        battle_ui.lastManStanding.Winner(winner);
    }
}
