/*
 * Configures a battle from four pagers and starts it when Continue is pressed. OnEnable fills the
 * pagers and hooks the mode pager, so a mode change relabels the count pager and shows or hides
 * the health pager. OnContinue reads the pagers into a BattleSettings and hands its manager to
 * GameManager.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BattleSettingsPage : DialogPage
{
    public Pager gameModePager;
    public Pager countPager;
    public Pager roomPager;
    public Pager healthPager;

    public Button btnContinue;

    public LevelInfo[] levelInfoTable;

    protected override void OnEnable()
    {
        this.countPager.Initialize(1, 20, 3);
        this.roomPager.Initialize(1, levelInfoTable.Length, 0);
        // "RANDOM" goes in at index 0, ahead of the level entries, so room index 0 means a random
        // level.
        this.roomPager.InsertValue("RANDOM", 0);
        this.healthPager.Initialize(1, 5, 1);

        this.gameModePager.OnValueChanged.AddListener(UpdateGameMode);
        this.gameModePager.Initialize<BattleMode>(0, new BattleMode[] { BattleMode.DeathMatch, BattleMode.LastManStanding });
        // Called once by hand so the labels match the first mode before the player changes
        // anything.
        UpdateGameMode(0);

        this.btnContinue.onClick.AddListener(OnContinue);
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        // Clearing here keeps listeners from stacking when the page is enabled again.
        this.gameModePager.OnValueChanged.RemoveAllListeners();
        this.btnContinue.onClick.RemoveAllListeners();
        base.OnDisable();
    }

    void UpdateGameMode(int selected_index)
    {
        // The index argument is not used; the current mode is read from the pager itself.
        switch (this.gameModePager.ConvertSelectedValue<BattleMode>())
        {
            case BattleMode.LastManStanding:
                this.countPager.label.text = "ROUNDS";
                this.healthPager.gameObject.SetActive(true);
                break;
            case BattleMode.MostWanted:
                this.countPager.label.text = "KILLS";
                this.healthPager.gameObject.SetActive(true);
                break;
            case BattleMode.DeathMatch:
                this.countPager.label.text = "FRAGS";
                this.healthPager.gameObject.SetActive(false);
                break;
        }
    }

    void OnContinue()
    {
        BattleSettings battle_settings = new BattleSettings();

        FileHelper.ItReadsFromResources = true;
        battle_settings = new BattleSettings();
        battle_settings.gameType = this.gameModePager.ConvertSelectedValue<BattleMode>();
        battle_settings.count = this.countPager.ConvertSelectedValue<int>();
        // A hidden health pager, as in DeathMatch, gives one health.
        if(this.healthPager.gameObject.activeSelf)
        {
            battle_settings.health = this.healthPager.ConvertSelectedValue<int>();
        }
        else
        {
            battle_settings.health = 1;
        }
        if(this.roomPager.SelectedIndex == 0)
        {
            // Random.Range with int bounds excludes the upper one, so every level from 0 to
            // Length-1 can be picked.
            battle_settings.levelInfo = this.levelInfoTable[UnityEngine.Random.Range(0, levelInfoTable.Length)];
        }
        else
        {
            // Minus 1 because of the RANDOM slot that's offsetting it by 1
            battle_settings.levelInfo = this.levelInfoTable[this.roomPager.SelectedIndex - 1];
        }

        // The game is initialized with the settings' manager before it is started.
        GameManager.Instance.Initialize(GameType.Battle, battle_settings.InstantiateManager());
        GameManager.Instance.Start();
    }
}
