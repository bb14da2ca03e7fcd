/*
 * Records, for each player, the list of players they killed, and at the end of a round queues a
 * win for a player whose list has reached the configured kill count, or else queues a restart
 * through GameManager.Start. A suicide removes the player's most recent kill instead of adding
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MostWantedManager : BattleManager
{
    int killCount;
    Dictionary<Player.ID, List<Player.ID>> playerKills;


    public override void Initialize(BattleSettings settings)
    {
        // Here settings.count is the number of kills needed to win.
        killCount = settings.count;
        base.Initialize(settings);
    }


    public override bool HandleGameEvent(GameEventType evt, GameEventMessage msg)
    {
        switch (evt)
        {
            case GameEventType.PLAYER_SPAWN:
                // Each player gets an empty kill list on first spawn; later spawns keep the
                // existing list.
                PlayerEventMessage playerEvt = msg as PlayerEventMessage;
                if (playerKills == null)
                {
                    playerKills = new Dictionary<Player.ID, List<Player.ID>>();
                    playerKills.Add(playerEvt.Sender.Id, new List<Player.ID>());
                }
                else if (!playerKills.ContainsKey(playerEvt.Sender.Id))
                {
                    playerKills.Add(playerEvt.Sender.Id, new List<Player.ID>());
                }

                break;

            case GameEventType.PLAYER_DEATH:
                PlayerEventMessage battleEvt = msg as PlayerEventMessage;
                Player murderer = battleEvt.Murderer.GetComponent<Player>();
                if (murderer == null)
                {
                    break;
                }
                // A death caused by the victim itself costs the last kill in the list, and never
                // goes below an empty list.
                if (murderer.Id == battleEvt.Sender.Id)
                {
                    // Suicide by spikes, rocket or whatever
                    List<Player.ID> mostRecentlyKilled = playerKills[murderer.Id];
                    if (mostRecentlyKilled.Count > 0)
                    {
                        mostRecentlyKilled.RemoveAt(mostRecentlyKilled.Count - 1);
                    }
                }
                else
                {
                    playerKills[murderer.Id].Add(battleEvt.Sender.Id);
                }

                break;
        }

        return base.HandleGameEvent(evt, msg);
    }


    /// <summary>
    /// The win or restart is queued on the UI's pressToContinue event rather than run at once; the
    /// first player found with enough kills wins and the rest are not checked.
    /// </summary>
    protected override void HandleRoundFinished(Player last_man_standing)
    {
        UIBattle battleUI = Object.FindObjectOfType<UIBattle>();

        foreach (var kvp in playerKills)
        {
            if (kvp.Value.Count >= killCount)
            {
                battleUI.pressToContinue.AddListener(() => HandleGameWon(kvp.Key));
                return;
            }
        }
        
        battleUI.pressToContinue.AddListener(GameManager.Instance.Start);
    }
}
