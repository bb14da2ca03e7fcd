/*
 * Keeps the player HUD in step with one player's data and the shared adventure data. Initialize
 * subscribes to the AdventureData and PlayerData change events, then fills every field, bar, slot
 * and icon stack from the current values. After that, OnPropertyChanged updates the counters and
 * bars. OnItemChanged updates the item slots, the fuse display and the ability and passive icon
 * stacks. OnDestroy removes the same listeners.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerDataUI : UIBehaviour {
    public HealthBar healthBar;
    public HealthBar bombBar;
    public Field bombSlot;
    public Field specialSlot;
    public Field goldField;
    public Field keyField;
    public FuseField fuseSlot;
    public RectTransform abilityStack;
    public RectTransform passiveStack;
    public GameObject abilityButton;
    public Sprite fuseDefault;
    public Sprite fuseShort;
    public Sprite fuseLong;
    public Sprite detonator;
    public ProgressBar specialManaBar;

    PlayerData playerData;

    protected override void OnDestroy() {
        base.OnDestroy();

        AdventureData.Instance.PropertyChanged.RemoveListener(OnPropertyChanged);

        // playerData is set only by Initialize, hence the null check before removing its
        // listeners.
        if (playerData != null) {
            playerData.PropertyChanged.RemoveListener(OnPropertyChanged);
            playerData.ItemChanged.RemoveListener(OnItemChanged);
        }
    }

    public void Initialize(Player player) {
        AdventureData.Instance.PropertyChanged.AddListener(OnPropertyChanged);

        playerData = player.Data;

        playerData.PropertyChanged.AddListener(OnPropertyChanged);
        playerData.ItemChanged.AddListener(OnItemChanged);

        goldField.Text = AdventureData.Instance.Gold.Value.ToString();
        keyField.Text = AdventureData.Instance.Keys.Value.ToString();
        healthBar.Initialize(playerData.HealthProperties.HealthMaximum, playerData.HealthProperties.Health);
        bombBar.Initialize(playerData.Bomb.BombMaximum, playerData.Bomb.BombAvailable);

        // The bomb slot is given amount 0 so it never shows a count; the special slot shows
        // SpecialCount.
        UpdateItemSlot(bombSlot, playerData.Bomb.Item, 0);
        UpdateItemSlot(specialSlot, playerData.Special.Item, playerData.Special.SpecialCount);
        specialManaBar.SetProgress(playerData.Special.SpecialMana, playerData.Special.SpecialManaMaximum);

        fuseSlot.Initialize(player);

        // Empty stacks are hidden. Otherwise each item in UITable is sent through OnItemChanged
        // with amount 1 to build its icon, the same path later additions take.
        if (playerData.Ability.IsEmpty) {
            abilityButton.SetActive(false);
            abilityStack.gameObject.SetActive(false);
        }
        else {
            foreach (Item item in playerData.Ability.UITable) {
                OnItemChanged(item.itemClass, item, 1);
            }
        }

        if (playerData.Passive.IsEmpty) {
            passiveStack.gameObject.SetActive(false);
        }
        else {
            foreach (Item item in playerData.Passive.UITable) {
                OnItemChanged(item.itemClass, item, 1);
            }
        }
    }

    void OnPropertyChanged(PropertyType type, int original_value, int current_value) {
        // Property types not listed here are ignored. Counters show the new value as text, and the
        // bar cases set slot counts directly.
        switch (type) {
        case PropertyType.GOLD:
            goldField.Text = current_value.ToString();
            break;
        case PropertyType.KEYS:
            keyField.Text = current_value.ToString();
            break;
        case PropertyType.HEALTH_MAXIMUM:
            healthBar.SlotCount = current_value;
            break;
        case PropertyType.HEALTH:
            healthBar.FilledSlotCount = current_value;
            break;
        case PropertyType.BOMB_MAXIMUM:
            bombBar.SlotCount = current_value;
            break;
        case PropertyType.BOMB_AVAILABLE:
            bombBar.FilledSlotCount = current_value;
            break;
        case PropertyType.SPECIAL_MANA:
            // Reads the mana maximum from playerData, which Initialize must have set.
            specialManaBar.SetProgress(current_value, playerData.Special.SpecialManaMaximum);
            break;
        }
    }

    void OnItemChanged(ItemClass item_class, Item item, int amount) {
        switch (item_class) {
        // Bomb changes ignore amount. The fuse slot shows only when the new item is a Bombs
        // instance, and it mirrors that item's Fuse.
        case ItemClass.Bomb: {
                UpdateItemSlot(bombSlot, item, 0);

                Bombs bombs = item as Bombs;

                if (bombs != null) {
                    fuseSlot.gameObject.SetActive(true);
                    fuseSlot.FuseType = bombs.Fuse;
                }
                else {
                    fuseSlot.gameObject.SetActive(false);
                }
            }
            break;
        case ItemClass.Special:
            // Amount 0 passes null, which hides the special slot.
            UpdateItemSlot(specialSlot, (amount == 0) ? null : item, amount);
            break;
        case ItemClass.Ability: {
                // Each ability change adds one 48x48 icon; this method never removes ability
                // icons.
                abilityButton.SetActive(true);
                abilityStack.gameObject.SetActive(true);

                Transform instance = UIComponentFactory.Instance.InstantiateImage(item.icon, abilityStack).transform;
                RectTransform rect_transform = instance as RectTransform;

                rect_transform.sizeDelta = new Vector2(48, 48);
            }
            break;
        case ItemClass.Passive: {
                // The stack's visibility follows whether the passive collection is currently
                // empty.
                passiveStack.gameObject.SetActive(!playerData.Passive.IsEmpty);

                // Amount -1 removes the first child whose sprite matches the item's icon, then
                // returns. If two passives share an icon, each call removes only one of them.
                if (amount == -1) {
                    for (int i = 0; i < passiveStack.transform.childCount; i++) {
                        Image image = passiveStack.transform.GetChild(i).GetComponent<Image>();

                        if(image != null) {
                            if(image.sprite == item.icon) {
                                Destroy(passiveStack.transform.GetChild(i).gameObject);

                                return;
                            }
                        }
                    }
                }
                else {
                    Transform instance = UIComponentFactory.Instance.InstantiateImage(item.icon, passiveStack).transform;
                    RectTransform rect_transform = instance as RectTransform;

                    rect_transform.sizeDelta = new Vector2(48, 48);
                }
            }
            break;
        }
    }

    void UpdateItemSlot(Field slot, Item item, int amount) {
        // The slot shows only for a non-null item. The count text is blank for 0, so a count of 3
        // shows "3".
        slot.gameObject.SetActive(item != null);

        if (slot.gameObject.activeSelf) {
            slot.Icon = item.icon;
            slot.Text = (amount == 0) ? string.Empty : amount.ToString();
        }
    }
}
