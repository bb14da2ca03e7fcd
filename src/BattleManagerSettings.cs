using UnityEngine;
using UnityEngine.UI;

public class BattleManagerSettings : MonoBehaviour
{
    public string[] levelPathTable;

	public BattleMode mode;
	public int count;
	public int health;

	public Button fightButton;
	public Button modeSelection;
	private GameObject arrowLeft;
	private GameObject arrowRight;

    // Use this for initialization
    void Start()
	{
		modeSelection.Select();
	}

	public void StartGame()
	{
        FindObjectOfType<GameMenu>().StartGame(GameType.Battle);
    }

	/// <summary>
	/// Clears the selection arrows
	/// </summary>
	public void ClearSelectionArrows()
	{
		// The arrows are always set as a pair, so checking the left one is enough.
		if (arrowLeft)
		{
			arrowLeft.SetActive(false);
			arrowRight.SetActive(false);
		}
	}
	
	/// <summary>
	/// Displays the selection arrows
	/// </summary>
	/// <param name="game_object">Parent to the selection arrows</param>
	public void DisplaySelectionArrows(GameObject game_object)
	{
		// Unset the arrows if we have any cached
		if (arrowLeft)
		{
			arrowLeft.SetActive(false);
			arrowRight.SetActive(false);
		}
		
		// The parent is expected to have children named ArrowLeft and ArrowRight.
		arrowLeft = game_object.transform.FindChild("ArrowLeft").gameObject;
		arrowRight = game_object.transform.FindChild("ArrowRight").gameObject;
		
		// Set Arrows active
		arrowLeft.SetActive(true);
		arrowRight.SetActive(true);
	}

    /// <summary>
    /// count is refreshed from the BattleRounds setting. The mode field is ignored: this always
    /// returns a MostWantedManager.
    /// </summary>
    public BattleManager InstantiateManager()
    {
        count = Utility.Setting.SettingManager.Instance.GetSetting("BattleRounds").GetValueAsInt();
        BattleManager the_manager = new MostWantedManager();

        return the_manager;
    }
}
