/*
 * Builds one player's score row of stars and later animates newly earned stars. Initialize clones
 * a container for every ten stars and a star for each point up to max_score, marks the first score
 * stars as already earned, and computes Size from the width the stars use. AwardStars plays Award
 * on the next unearned stars in order, then fires OnStarAwarded once and clears its listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBattlePlayerScore : MonoBehaviour
{
  public Text playerText;
  public UIBattleStar starPrefab;
  public Transform starContainerPrefab;

  List<UIBattleStar> starTable;

  public Player.ID PlayerID { get; private set; }
  public Vector2 Size { get; private set; }
  public bool IsAwardingStars { get; private set; }

  UnityEngine.Events.UnityEvent onStarsAwarded;
  public UnityEngine.Events.UnityEvent OnStarAwarded
  {
    get
    {
      if (onStarsAwarded == null)
        onStarsAwarded = new UnityEngine.Events.UnityEvent();

      return onStarsAwarded;
    }
  }

  public void OnDisable()
  {
    if (onStarsAwarded != null)
      onStarsAwarded.RemoveAllListeners();
  }

  public void Initialize(Player.ID player_id, int score, int max_score)
  {
    // At most 20 stars are allowed, which is two containers of ten.
    if (max_score > 20)
      throw new System.NotSupportedException();

    PlayerID = player_id;
    playerText.text = player_id.ToString();
    playerText.color = PlayerDataAsset.Instance.GetPlayerColor(player_id);
    starTable = new List<UIBattleStar>();

    UIBattleStar star_temp = null;

    HorizontalLayoutGroup stars_layout = starContainerPrefab.GetComponent<HorizontalLayoutGroup>();
    float star_width, dialog_width = (stars_layout.transform as RectTransform).sizeDelta.x;
    float hozSpacing, horizontalSizeDelta = stars_layout.padding.left + stars_layout.padding.right; hozSpacing = stars_layout.spacing;

    float star_cumulative_width = horizontalSizeDelta;
    star_width = starPrefab.GetComponent<LayoutElement>().preferredWidth;

    Transform star_containerTemp = null;
    for (int i = 0; i < max_score; i++)
    {
      if (i % 10 == 0)
      {
        star_containerTemp = Instantiate(starContainerPrefab);
        star_containerTemp.SetParent(starContainerPrefab.parent, false);

        // From the second container on, stars are resized so ten stars plus nine gaps fill the
        // dialog width: width 420, padding 20 and spacing 4 give (420 - 20 - 36) / 10 = 36.4.
        if (star_temp != null)
        {
          star_cumulative_width = horizontalSizeDelta;
          star_width = (dialog_width - horizontalSizeDelta - (hozSpacing * 9)) / 10.0f;
        }
      }
      
      star_temp = Instantiate(starPrefab);

      star_temp.gameObject.SetActive(true);
      star_temp.transform.SetParent(star_containerTemp, false);
      star_temp.Initialize(i < score);

      LayoutElement star_layout = star_temp.GetComponent<LayoutElement>();

      star_layout.preferredWidth = star_width;
      star_cumulative_width += star_width;
      if (i > 0)
        star_cumulative_width += hozSpacing;

      starTable.Add(star_temp);
    }

    stars_layout = star_containerTemp.GetComponent<HorizontalLayoutGroup>();

    Vector2 size = (base.transform as RectTransform).sizeDelta;
    // Shrinks this row's width by the space that the last container's stars leave unused.
    size.x -= (dialog_width - star_cumulative_width);
    Size = size;

    // Clones were activated one by one, so hiding the templates hides only the originals.
    starPrefab.gameObject.SetActive(false);
    starContainerPrefab.gameObject.SetActive(false);

    IsAwardingStars = false;
  }

  public IEnumerator AwardStars(int count)
  {
    if (count > 0)
    {
      int awarded_count = 0;
      IsAwardingStars = true;
      foreach (UIBattleStar star in starTable)
      {
        if (star.ItIsAwarded == false)
        {
          // Each star waits for the previous one, and its position in this award run is passed to
          // Award.
          yield return star.Award(awarded_count);

          awarded_count++;

          if (awarded_count == count)
            break;
        }
      }
    }

    IsAwardingStars = false;
    if (onStarsAwarded != null)
    {
      onStarsAwarded.Invoke();
      onStarsAwarded.RemoveAllListeners();
    }
  }

}
