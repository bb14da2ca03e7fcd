/*
 * Fills the loadout panel with an icon for each achievement in
 * GameManager.Instance.UnlockedAchievementTable. The panel is hidden when that table is null or
 * empty. The shop panel is hidden every time Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockablesInfo : MonoBehaviour 
{

    public GameObject newShopItemsContainer;
    public GameObject newShopItemsList;
    public GameObject newLoadoutItemsContainer;
    public GameObject newLoadoutItemsList;
       
    public GameObject unlockedItemPrefab;
    
    private void Start()
    {
        // ---- LoadOut ----	
        var unlocked_achievements = GameManager.Instance.UnlockedAchievementTable; 
     
        // If there are no unlocked items, don't display the container at all
        if (unlocked_achievements == null || unlocked_achievements.Count == 0)
        {
            newLoadoutItemsContainer.SetActive(false);
        }
        else
        {
            newLoadoutItemsContainer.SetActive(true);
            // Reached only when the table is non-null and has entries, so the loop below never
            // reads a null table.
            DisplayNewLoadOutItems();
        }
        
        newShopItemsContainer.SetActive(false);
    }

    private void DisplayNewLoadOutItems()
    {
        // Icons are added on each Start without clearing existing children of the list.
        for (int i = 0; i < GameManager.Instance.UnlockedAchievementTable.Count; i++)
        {
            GameObject itemPrefab = Instantiate(unlockedItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            // Setting parent keeps the world transform, which can change localScale. Scale is
            // reset to 1 afterwards so each icon shows at its prefab size.
            itemPrefab.transform.parent = newLoadoutItemsList.transform;
            itemPrefab.GetComponent<Image>().sprite = GameManager.Instance.UnlockedAchievementTable[i].Icon;
            itemPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
}
