/*
 * Loadout selection screen. Awake enables as many slots as the profile's LoadoutSlotCount and
 * creates one inventory slot per LoadoutAchievement. Inventory slots call Select, Equip and
 * TrySelectContinueButton, and once every active slot is filled, focus moves from the inventory to
 * Continue. Cancel unequips the most recently filled slot and returns focus to the inventory, or
 * leaves for the main menu when nothing is equipped. Continue saves the equipped item types to the
 * profile and starts the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using InControl;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Utility.Audio;
using Utility.Persistence;
using Utility.Serialization;

public class UILoadout : MonoBehaviour
{
    public UILoadoutSlot[] loadoutSlotTable;
	public UILoadoutInventorySlot inventorySlotPrefab;
    public Transform inventoryContainer;

    public Text title;
    public Text description;

    public Button btnContinue;

    List<UILoadoutSlot> activeLoadoutSlotTable;
    List<UILoadoutInventorySlot> inventorySlotTable;

    InControlInputModule inputModule;

    /// <summary>
    /// True while inventory slots can be navigated; ToggleInventoryNavigation flips it after each
    /// switch.
    /// </summary>
    bool canNavigateInventory;

	public Text okText;
	public Text cancelText;

	public UILoadoutInventorySlot selectedSlot;

	void Update()
    {
        if (inputModule == null && EventSystem.current != null)
        {
            inputModule = (InControlInputModule)EventSystem.current.GetComponent("InControlInputModule");
        }

        // Cancel resolves to ClearSlot, which either unequips an item or loads the main menu
        // scene.
        if (inputModule != null && inputModule.CancelAction.WasPressed)
        {
            LoadoutAchievement last_selected_achievement = ClearSlot();

            AudioManager.Instance.Play(AudioTrigger.UI_DESELECT);

			// With the first slot empty nothing is equipped, so the cancel hint now points to the
			// main menu.
			if (activeLoadoutSlotTable[0].Achievement == null)
				cancelText.text = "MAIN MENU";

            // If focus was on Continue, it returns to the inventory slot of the item just removed.
            if (!canNavigateInventory)
                ToggleInventoryNavigation(last_selected_achievement);
        }
    }

    void Awake()
    {
        var achievement_list = GameManager.Instance.Achievements;

		title.text = string.Empty;
		description.text = string.Empty;

        canNavigateInventory = true;

        // Opening this screen without a prepared game first loads the profile and starts an
        // Adventure game.
        if(achievement_list == null)
        {
            PersistenceManager.LoadProfile();
            GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());

            achievement_list = GameManager.Instance.Achievements;
        }

        activeLoadoutSlotTable = new List<UILoadoutSlot>();

        // Slots beyond the profile's count are disabled; with a count of 2 and four slots, only
        // the first two are used.
        for (int a = 0; a < loadoutSlotTable.Length; a++)
        {
            if (a < PersistenceManager.Profile.LoadoutSlotCount)
                activeLoadoutSlotTable.Add(loadoutSlotTable[a]);
            else
                loadoutSlotTable[a].Disable();
        }

        inventorySlotTable = new List<UILoadoutInventorySlot>();

        for (int a = 0; a < achievement_list.Count; a++)
        {
            LoadoutAchievement loadout_achievement = achievement_list[a] as LoadoutAchievement;

            // Achievements that are not LoadoutAchievement get no inventory slot.
            if (loadout_achievement == null)
                continue;

            var inventory_slot = Instantiate(inventorySlotPrefab);

            inventory_slot.gameObject.SetActive(true);
            inventory_slot.Initialize(this, loadout_achievement, false);
            inventory_slot.transform.SetParent(inventoryContainer, false);

            inventorySlotTable.Add(inventory_slot);
        }


        btnContinue.onClick.AddListener(OnContinue);

        // Needs at least one inventory slot to select first.
        StartCoroutine(SetFirstSelected(inventorySlotTable[0].gameObject));
    }

    LoadoutAchievement ClearSlot()
    {
        // Equip fills slots front to back, so scanning backwards clears the most recently filled
        // slot. Its inventory slot is refocused and toggled back to unequipped.
        for (int a = activeLoadoutSlotTable.Count; a > 0; a--)
        {
            if (activeLoadoutSlotTable[a - 1].Achievement != null)
            {
                LoadoutAchievement achievement = activeLoadoutSlotTable[a - 1].Achievement;
                UILoadoutInventorySlot inventory_slot = GetInventorySlotReference(achievement);

                activeLoadoutSlotTable[a - 1].UnequipAchievement(achievement);

                inventory_slot.Select();
                inventory_slot.ToggleSlot();

                return achievement;
            }
        }

        PersistentUI.Instance.LoadMenuScene("MainMenu");
        
        return null;
    }

    /// <summary>
    /// Returns true and moves focus to Continue only when every active slot holds an achievement.
    /// </summary>
    public bool TrySelectContinueButton()
    {
        for (int a = 0; a < activeLoadoutSlotTable.Count; a++)
        {
            if (activeLoadoutSlotTable[a].Achievement == null)
            {
                return false;
            }
        }

        ToggleInventoryNavigation();

        return true;
    }

    /// <summary>
    /// When the flag is true, inventory navigation is switched off and Continue is selected. When
    /// false, navigation is restored and the slot holding last_selected_achievement is selected.
    /// The flag flips afterwards.
    /// </summary>
    public void ToggleInventoryNavigation(LoadoutAchievement last_selected_achievement = null)
    {
        Selectable selectable = null;
        
        for (int a = 0; a < inventorySlotTable.Count; a++)
        {
            inventorySlotTable[a].ToggleInventoryNavigation(canNavigateInventory);

            if (!canNavigateInventory && last_selected_achievement != null && inventorySlotTable[a].Achievement == last_selected_achievement)
            {
                selectable = inventorySlotTable[a];
            }
        }
            
        if (canNavigateInventory)
        {
            btnContinue.Select();

			okText.text = "CONTINUE";
			cancelText.text = "UNEQUIP";
        }
        else
        {
            selectable.Select();

			okText.text = "EQUIP";
			cancelText.text = "UNEQUIP";
        }

        canNavigateInventory = !canNavigateInventory;
    }

    /// <summary>
    /// Moves focus to the next inventory slot, or to the previous one when the given slot is last;
    /// with three slots, focus moves from index 2 to index 1. Nothing is selected if the slot is
    /// absent or is the only one.
    /// </summary>
    public void SelectNextInventorySlot(UILoadoutInventorySlot inventory_slot)
    {
        UILoadoutInventorySlot next_inventory_slot = null;

        for (int a = 0; a < inventorySlotTable.Count; a++)
        {
            if (inventorySlotTable[a] == inventory_slot)
            {
                if (a + 1 < inventorySlotTable.Count)
                    next_inventory_slot = inventorySlotTable[a + 1];

                break;
            }
        }

        if (next_inventory_slot == null)
        {
            for (int a = inventorySlotTable.Count - 1; a > 0; a--)
            {
                if (inventorySlotTable[a] == inventory_slot)
                {
                    next_inventory_slot = inventorySlotTable[a - 1];

                    break;
                }
            }
        }

        if (next_inventory_slot != null)
            next_inventory_slot.Select();
    }

    UILoadoutInventorySlot GetInventorySlotReference(LoadoutAchievement achievement)
    {
        for (int a = 0; a < inventorySlotTable.Count; a++)
        {
            if (inventorySlotTable[a].Achievement == achievement)
            {
                return inventorySlotTable[a];
            }
        }

        return null;
    }

    /// <summary>
    /// Unachieved entries show the achievement's name and description; achieved ones show the
    /// rewarded item's.
    /// </summary>
    public void Select(LoadoutAchievement achievement, UILoadoutInventorySlot sender)
    {
		if (achievement.ItIsAchieved)
		{
			title.text = achievement.Item.itemName;
			description.text = achievement.Item.itemDescription;
		}
		else
		{
			title.text = achievement.Name;
			description.text = achievement.Description;
		}

        AudioManager.Instance.Play(AudioTrigger.UI_HOVER);
        
		// Inventory slots read selectedSlot to choose hover sprites.
		selectedSlot = sender;
    }

    /// <summary>
    /// Tries active slots in order and stops at the first that accepts. False means none did, which
    /// the inventory slot shows as an error.
    /// </summary>
    public bool Equip(LoadoutAchievement achievement)
    {
        foreach (UILoadoutSlot slot in activeLoadoutSlotTable)
        {
            if (slot.EquipAchievement(achievement))
            {
				cancelText.text = "UNEQUIP";

                AudioManager.Instance.Play(AudioTrigger.UI_SELECT);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Every active slot is asked to drop the achievement.
    /// </summary>
    public void Unequip(LoadoutAchievement achievement)
    {
        foreach (UILoadoutSlot slot in activeLoadoutSlotTable)
        {
            slot.UnequipAchievement(achievement);
        }
    }

    /// <summary>
    /// Waits until an EventSystem exists and is not mid-selection before selecting.
    /// </summary>
    private IEnumerator SetFirstSelected(GameObject go)
    {
        while (EventSystem.current == null || EventSystem.current.alreadySelecting)
        {
            yield return null;
        }

        EventSystem.current.SetSelectedGameObject(go);
    }

    void OnContinue()
    {
        List<ItemType> loadout = new List<ItemType>();

        // Empty slots are skipped, so the saved list can be shorter than the slot count.
        foreach (UILoadoutSlot slot in activeLoadoutSlotTable)
        {
            if (slot.Achievement != null)
            {
                loadout.Add((ItemType)slot.Achievement.Item.itemType);
            }
        }

        PersistenceManager.Profile.SetLoadout(loadout);

        // Removes the listener so further clicks do not start the game again.
        btnContinue.onClick.RemoveAllListeners();

        AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);

        GameManager.Instance.Start();
	}
}
