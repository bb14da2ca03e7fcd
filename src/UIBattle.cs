using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBattle : IngameUI
{
    public UIBattlePlayerData playerUIPrefab;
    public UIBattleLastManStanding lastManStanding;
    public Dialog battleDialog;
    public UIBattleScore battleScore;
    public UIBattleWinner battleWinner;

    private Dictionary<Player.ID, UIBattlePlayerData> playerDataUITable;

    public void Initialize(Dictionary<Player.ID, int> player_score_table, BattleSettings settings)
    {
        // Passes the score table and settings.count on to the score display.
        this.battleScore.Initialize(player_score_table, settings.count);
    }

    public override void InitializePlayer(Player player)
    {
        // Holds one panel per Player.ID, created lazily. Calling again for the same player reuses
        // the panel and only re-initializes it.
        if (this.playerDataUITable == null)
        {
            this.playerDataUITable = new Dictionary<Player.ID, UIBattlePlayerData>();
        }

        UIBattlePlayerData player_data_ui;
        if (!this.playerDataUITable.TryGetValue(player.Id, out player_data_ui))
        {
            player_data_ui = Instantiate(this.playerUIPrefab);
            // The prefab copy is activated explicitly; SetParent with false keeps its local
            // layout.
            player_data_ui.gameObject.SetActive(true);
            player_data_ui.transform.SetParent(this.playerUIContainer.transform, false);
            this.playerDataUITable.Add(player.Id, player_data_ui);
        }

        player_data_ui.Initialize(player);
    }
}
