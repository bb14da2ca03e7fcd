/*
 * Shows the winner panel with the player's ID and sets its material's _ColorRow to the ID minus
 * one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleWinner : MonoBehaviour
{
  public Text playerText;
  public Image playerImage;

  public void Initialize(Player.ID player_id)
  {
    gameObject.SetActive(true);

    playerText.text = player_id.ToString();
    playerImage.material.SetInt("_ColorRow", (int)player_id - 1);
  }
}
