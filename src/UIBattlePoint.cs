/*
 * Point icon whose grave and victim label stay hidden until Check shows the grave, with the
 * victim's ID in the second overload.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattlePoint : MonoBehaviour
{
  public Image grave;
  public Text victimId;
  public Color checkColor;

  void Awake()
  {
    victimId.enabled = false;
    grave.enabled = false;
  }

  public void Check()
  {
    grave.enabled = true;
  }

  public void Check(Player.ID player_id)
  {
    victimId.enabled = true;
    victimId.text = player_id.ToString();
    grave.enabled = true;
  }
}
