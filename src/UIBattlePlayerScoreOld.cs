/*
 * Builds a player's score row with one point icon per total point and checks the earned ones; the
 * second Initialize checks one point per kill and labels it with the victim's ID.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBattlePlayerScoreOld : MonoBehaviour
{
  public Image player;
  public RectTransform pointContainer;
  public UIBattlePoint pointPrefab;
  public GameObject fogPrefab;

  public Sprite[] playerFogs;

  public void Initialize(Player.ID player_id, int total_points, int player_points)
  {
    int index = (int)player_id - 1;
    // Instancing the material keeps the _ColorRow change on this row only; the ID value minus one
    // selects both the color row and the fog sprite, so ID 1 uses index 0.
    player.material = Instantiate(player.material);
    player.material.SetInt("_ColorRow", index);

    fogPrefab.GetComponent<Image>().sprite = playerFogs[(int)player_id - 1];

    for (int i = 0; i < total_points; i++)
    {
      UIBattlePoint point_new = Instantiate(pointPrefab);
      if (i < player_points)
        point_new.Check();
      point_new.transform.SetParent(pointContainer, false);
    }
  }

  public void Initialize(Player.ID player_id, List<Player.ID> player_kill_table, int total_points)
  {
    int index = (int)player_id - 1;
    player.material = Instantiate(player.material);
    player.material.SetInt("_ColorRow", index);
    
    fogPrefab.GetComponent<Image>().sprite = playerFogs[(int)player_id - 1];

    for (int i = 0; i < total_points; i++)
    {
      UIBattlePoint point_new = Instantiate(pointPrefab);
      if (i < player_kill_table.Count)
        point_new.Check(player_kill_table[i]);
      point_new.transform.SetParent(pointContainer, false);
    }
  }
}
