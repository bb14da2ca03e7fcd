/*
 * Shows the adventure's gold, activates one player proxy by level, and loads the Game scene on
 * Continue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UpgradeScreenManager : MonoBehaviour
{
    public Text playerGold;
    public GameObject[] playerProxyTable;


    public void Start()
    {
        // PlayerLevel 1 activates entry 0; results outside the array, such as -1 when PlayerLevel
        // is 0, activate nothing.
        int playerLevel = LevelManager.Instance.PlayerLevel - 1;
        playerGold.text = AdventureData.Instance.Gold.Value.ToString();
        if(playerLevel >= 0 && playerLevel < playerProxyTable.Length)
        {
            playerProxyTable[playerLevel].SetActive(true);
        }
    }


    public void Continue()
    {
        SceneManager.LoadScene("Game");
    }
}
