using UnityEngine;
using UnityEngine.UI;

public class UIBattlePlayerData : MonoBehaviour
{
    public Text idText;
    public Image detail;
    public Field specialField;
    public HealthBar healthBar;
    public UIBattleHUDPlayerScore playerScore;

    private PlayerData playerData;

    //==========================================================================
    // Unity Method
    //==========================================================================

    private void OnDestroy()
    {
        // Unsubscribes both listeners once Initialize has run. Removing the property listener in
        // DeathMatch, where it was never added, does nothing.
        if (this.playerData != null)
        {
            this.playerData.PropertyChanged.RemoveListener(this.OnPropertyChanged);
            this.playerData.ItemChanged.RemoveListener(this.OnItemChanged);
        }
    }

    //==========================================================================
    // Public Methods
    //==========================================================================

    public void Initialize(Player player)
    {
        this.playerData = player.Data;
        this.idText.text = player.Id.ToString().ToUpper();
        this.idText.color = PlayerDataAsset.Instance.GetPlayerColor(player.Id);
        this.detail.color = this.idText.color;

        // Requires the active game type manager to be a BattleManager.
        BattleManager battle_manager = (GameManager.Instance.GameTypeManager as BattleManager);

        // The slot starts with amount 0, which shows no number.
        this.UpdateItemSlot(this.specialField, player.Data.Special.Item, 0);
        this.playerData.ItemChanged.AddListener(this.OnItemChanged);

        // LastManStanding and MostWanted show health and follow HEALTH changes. DeathMatch shows
        // the score instead. Any other mode throws.
        switch(battle_manager.Settings.gameType)
        {
            case BattleMode.LastManStanding:
            case BattleMode.MostWanted:
                {
                    this.playerScore.gameObject.SetActive(false);
                    this.healthBar.Initialize((int)this.playerData.HealthProperties.HealthMaximum, (int)this.playerData.HealthProperties.Health);
                    this.playerData.PropertyChanged.AddListener(this.OnPropertyChanged);
                    break;
                }
            case BattleMode.DeathMatch:
                {
                    this.healthBar.gameObject.SetActive(false);
                    this.playerScore.Initialize(player);
                    break;
                }
            default:
                {
                    throw new System.NotSupportedException();
                }
        }
    }

    //==========================================================================
    // Private Methods
    //==========================================================================

    private void OnPropertyChanged(PropertyType type, int original_value, int current_value)
    {
        if (type == PropertyType.HEALTH)
        {
            // The new health value becomes the number of filled slots.
            this.healthBar.FilledSlotCount = current_value;
        }
    }

    private void OnItemChanged(ItemClass item_class, Item item, int amount)
    {
        if (item_class == ItemClass.Special)
        {
            this.UpdateItemSlot(this.specialField, item, amount);
        }
    }

    /// <summary>
    /// A null item hides the slot, and an amount of 0 shows an empty label.
    /// </summary>
    private void UpdateItemSlot(Field slot, Item item, int amount)
    {
        slot.gameObject.SetActive(item != null);
        if (slot.gameObject.activeSelf)
        {
            slot.Icon = item.icon;
            slot.Text = (amount == 0 ? string.Empty : amount.ToString());
        }
    }
}
