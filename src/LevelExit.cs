/*
 * Turns a room tile into the level exit. It listens to player events from Initialize until
 * Dispose. When the player drops a bomb while standing on its tile, it freezes input, plays the
 * activation animation and hides the player. Two seconds later it loads the intermission screen
 * for the next level, or reports that the game is finished.
 */
using System.Collections;

public class LevelExit : RoomBehaviour
{
    public override void Initialize(Room room, Point tile)
    {
        base.Initialize(room, tile);

        LevelManager.Instance.PlayerEvent.AddListener(OnPlayerEvent);
    }

    public override void Dispose()
    {
        base.Dispose();
        LevelManager.Instance.PlayerEvent.RemoveListener(OnPlayerEvent);
    }

    private void OnPlayerEvent(PlayerEventType evt, Player player)
    {
        if (evt == PlayerEventType.DROPPED_BOMB && this.Tile == player.Tile)
        {
            // Unsubscribing first means a second bomb dropped on the same tile cannot start a
            // second exit sequence.
            LevelManager.Instance.PlayerEvent.RemoveListener(OnPlayerEvent);
            // Prevent user to move
            LevelManager.Instance.Player.DisableMovement(Player.InputFlags.All, true);

            StartCoroutine(ExitLevel(player));
        }
    }

    private IEnumerator ExitLevel(Player player)
    {
        this.GetComponent<SimpleAnimatorController>().Play("HorseExitActivated", 0, float.NegativeInfinity);
        player.gameObject.SetActive(false);

        yield return new UnityEngine.WaitForSeconds(2);

        // When NextLevel returns false, the game-finished event is sent instead of loading the
        // intermission screen.
        if (LevelManager.Instance.NextLevel())
            PersistentUI.Instance.LoadGameScene("IntermissionScreen", false);
        else
            GameManager.Instance.HandleGameEvent(GameEventType.GAME_FINISHED, null);
    }
}
