/*
 * Shows one shop entry for a player and keeps its buy button in step with what the player can
 * afford. Activate fills the texts and stores the callback, then Update runs every frame to grey
 * out or enable the button. A press calls the callback with this entry, and Deactivate clears the
 * entry and destroys its object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BuyItem : MonoBehaviour 
{
    public Text itemDescription;

    public Text itemName;

    public Text itemPrice;

    public Text buyText;

    public UIButton button;

    public Color canBuyColor;

    public Color canNotBuyColor;

    public Color canNotBuyGreyColor;

    private UnityAction<BuyItem> callback;

    public Player Player { get; private set; }

    public Item Item { get; private set; }

    public int Price { get; private set; }

    public void Activate(Player player, Item item, int price, Vector3 position, UnityAction<BuyItem> callback) 
    {
        this.Player = player;
        this.Item = item;
        this.Price = price;
        this.callback = callback;

        gameObject.SetActive(true);
        this.itemName.text = item.itemName;
        this.itemDescription.text = item.itemDescription;
        this.itemPrice.text = "$ " + price.ToString();
        // Run at once so the colours and button state are right on the first frame.
        this.Update();
    }

    public void Deactivate() 
    {
        this.button.Disable();
        this.Player = null;
        this.Item = null;
        this.Price = 0;
        this.callback = null;
        Object.DestroyObject(this.gameObject);
    }

    public void Update() 
    {
        bool health_is_full = false;
        // Only health restore items have an extra rule: they cannot be bought at full health.
        switch (this.Item.Type) 
        {
            case ItemType.HEALTH_RESTORE:
                health_is_full = this.Player.Data.HealthProperties.HasFullHealth;
                break;
        }
        // Gold is checked every frame; with 40 gold and a price of 50, the price turns red and the
        // button is disabled.
        if (health_is_full || AdventureData.Instance.Gold < this.Price) 
        {
            this.itemPrice.color = this.canNotBuyColor;
            this.buyText.color = this.canNotBuyGreyColor;
            this.button.Disable();
        }
        else 
        {
            this.itemPrice.color = this.canBuyColor;
            this.buyText.color = this.canBuyColor;
            // The button is enabled with the player's UseBomb action and OnButtonPress.
            this.button.Enable(this.Player, OnButtonPress, this.Player.PlayerActions.UseBomb);
        }
    }

    private void OnButtonPress() 
    {
        if (this.callback != null) 
        {
            this.callback(this);
        }
    }
}
