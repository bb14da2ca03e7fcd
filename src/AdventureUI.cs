using UnityEngine;
using UnityEngine.Events;

public class AdventureUI : IngameUI, IPausable
{
    public PlayerDataUI playerDataUI;
    public Minimap minimap;
    public BuyItem shopUI;
    public LockedDoor lockedDoor;

    private BuyItem shopUIInstance;

    public override void InitializePlayer(Player player)
    {
        this.playerDataUI.Initialize(player);
    }

    //------------------------------------------------------------------------------
    // Shop UI Related
    //------------------------------------------------------------------------------

    public void ActivateShopUI(Player player, Item item, Vector3 position, UnityAction<BuyItem> callback)
    {
        // The popup is created on first use and then reused. The activation sound plays only on
        // creation, and the price is computed for the given player on every call.
        if (this.shopUIInstance == null)
        {
            this.shopUIInstance = Instantiate(this.shopUI);
            Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.SHOP_UI_ACTIVATE);
        }

        this.shopUIInstance.Activate(player, item, item.GetPrice(player), position, callback);
    }

    public void DeactivateShopUI()
    {
        // Before the first activation this does nothing. Afterwards the instance is kept for
        // reuse.
        if (this.shopUIInstance != null)
        {
            this.shopUIInstance.Deactivate();
        }
    }

    public override void OnPause()
    {
        // The minimap container is hidden before the base pause runs and shown again after the
        // base unpause, mirroring the order.
        this.minimap.transform.parent.gameObject.SetActive(false);
        base.OnPause();
    }

    public override void OnUnpause()
    {
        base.OnUnpause();
        this.minimap.transform.parent.gameObject.SetActive(true);
    }

    private void OnPauseDialogClosed()
    {
        PauseManager.Unpause();
    }
}
