/*
 * Sets the title and its shadow to PAUSE in the scene named Game, and to the game's title in any
 * other scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogTitle : MonoBehaviour 
{
	public Text titleText;
	public Text titleShadow;

	private void OnEnable()
	{
		string text;
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game")
		{
			text = "PAUSE";
		}
		else
		{
			text = "BOMBSLINGER";
		}

		titleText.text = text;
		titleShadow.text = text;
	}
}
