/*
 * Battle score dialog page. Initialize creates one UIBattlePlayerScore row per player the first
 * time and sizes the dialog from the rows. The award methods animate earned stars, then show and
 * select the Continue button, whose click raises BATTLE_ROUND_END.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIBattleScore : DialogPage
{
  public UIBattlePlayerScore playerScorePrefab;
  public Transform playerScoreContainer;
  public Button buttonContinue;

  List<UIBattlePlayerScore> playerScoreTable;
  bool startingAwards;

  public void Initialize(Dictionary<Player.ID, int> player_score_table, int score_to_win)
  {
    preferredDialogSize = new Vector2(0, 96);

    // Rows are built only once; later calls only recompute the size from the existing rows.
    if (playerScoreTable == null)
    {
      playerScoreTable = new List<UIBattlePlayerScore>();
      Dictionary<Player.ID, int>.Enumerator enumerator = player_score_table.GetEnumerator();

      while (enumerator.MoveNext())
      {
        UIBattlePlayerScore player_score = Instantiate(playerScorePrefab);
        player_score.Initialize(enumerator.Current.Key, enumerator.Current.Value, score_to_win);
        player_score.transform.SetParent(playerScorePrefab.transform.parent, false);
        player_score.gameObject.SetActive(true);

        playerScoreTable.Add(player_score);
      }
    }

    foreach (UIBattlePlayerScore player_score in playerScoreTable)
    {
      if (preferredDialogSize.x < player_score.Size.x)
        preferredDialogSize.x = player_score.Size.x;

      preferredDialogSize.y += player_score.Size.y;
    }

    // The width is the widest row plus 256, and the height is 96 plus all row heights plus 256:
    // rows 300 and 340 wide and 60 high each give 596 by 472.
    preferredDialogSize.x += 256;
    preferredDialogSize.y += 256;
  }

  public void AwardStar(Player winner)
  {
    // A coroutine cannot be started on an inactive object, so IngameUI hosts it until this page
    // becomes active.
    if (gameObject.activeSelf == true)
      StartCoroutine(AwardStarOnActive(winner));
    else
      IngameUI.Instance.StartCoroutine(AwardStarOnActive(winner));
  }

  public void AwardStars(Dictionary<Player.ID, int> player_score_table, Player winner)
  {
    if (gameObject.activeSelf == true)
      StartCoroutine(AwardStarsOnActive(player_score_table, winner));
    else
      IngameUI.Instance.StartCoroutine(AwardStarsOnActive(player_score_table, winner));
  }

  IEnumerator AwardStarOnActive(Player winner)
  {
    while (gameObject.activeSelf == false)
      yield return null;

    yield return null;

    foreach (UIBattlePlayerScore player_score in playerScoreTable)
    {
      if (player_score.PlayerID == winner.Id)
        yield return player_score.AwardStars(1);
    }

    // Waits for the EventSystem to finish any selection in progress, since SetSelectedGameObject
    // is refused while one is running.
    while (EventSystem.current.alreadySelecting == true)
      yield return null;

    buttonContinue.gameObject.SetActive(true);
    buttonContinue.onClick.AddListener(OnContinue);
    EventSystem.current.SetSelectedGameObject(buttonContinue.gameObject);
  }

  IEnumerator AwardStarsOnActive(Dictionary<Player.ID, int> player_score_table, Player winner)
  {
    while (gameObject.activeSelf == false)
      yield return null;

    // Rows awarding nothing finish inside StartCoroutine and call back at once; the flag holds off
    // those early callbacks until all rows have started, and the call after the loop then does the
    // check.
    startingAwards = true;
    foreach (UIBattlePlayerScore player_score in playerScoreTable)
    {
      player_score.OnStarAwarded.AddListener(OnStarsAwarded);
      StartCoroutine(player_score.AwardStars(player_score_table[player_score.PlayerID]));
    }
    startingAwards = false;
    OnStarsAwarded();

    yield break;
  }

  void OnStarsAwarded()
  {
    if (startingAwards == true)
      return;

    foreach (UIBattlePlayerScore player_score in playerScoreTable)
    {
      if (player_score.IsAwardingStars == true)
        return;
    }

    buttonContinue.gameObject.SetActive(true);
    buttonContinue.onClick.AddListener(OnContinue);
    EventSystem.current.SetSelectedGameObject(buttonContinue.gameObject);
  }

  void OnContinue()
  {
    // Removing the listener stops later rounds from adding it a second time.
    buttonContinue.onClick.RemoveListener(OnContinue);
    GameManager.Instance.HandleGameEvent(GameEventType.BATTLE_ROUND_END, null);
  }

}
