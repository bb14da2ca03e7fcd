/*
 * Wolf state that jumps two tiles in a given direction when the landing tile is traversable, and
 * otherwise drops straight back to WolfIdle. The jump runs as a coroutine. On landing, the wolf
 * dashes if it sees the player and roams otherwise.
 */
using System.Collections;
using UnityEngine;

public class WolfJump : EnemyState<Wolf> {
    private Point jumpDirection;
    private Point wolfPosition;
    private Point targetTile;

    public WolfJump(Point jump_direction) {
        jumpDirection = jump_direction;
    }

    public override void Enter() {
        // The start tile comes from the transform position, not from Tile.
        wolfPosition = new Point(Context.transform.position);
        // Example: from (3,4) with direction (0,1), the target is (3,6).
        targetTile = wolfPosition + jumpDirection * 2;
        if (Context.IsTraversable(targetTile, false)) {
            Context.StartCoroutine(Jump());
        } else {
            ChangeState(new WolfIdle());
        }
    }

    /// <summary>
    /// Empty: the coroutine drives the whole state.
    /// </summary>
    public override void Update() {}

    public override void Exit() {
    }

    private IEnumerator Jump() {
        Vector3 start_position = new Vector3(wolfPosition.x, 0, wolfPosition.y);
        Vector3 target_position = new Vector3(targetTile.x, 0, targetTile.y);
        float duration = Vector3.Distance(start_position, target_position) / Context.jumpSpeed;
        float time = 0;

        Context.ChangeAnimationState("Jump", jumpDirection);

        // Lerp clamps at the target, so the exact-zero test is met once time reaches duration.
        while (Vector3.Distance(Context.transform.position, target_position) > 0f) {
            yield return 0;
            time += Time.deltaTime;
            Context.transform.position =Vector3.Lerp(start_position, target_position, time / duration);
        }
        
        // Check if the wolf spots the player
        if (Context.IsVisible(Context.Player.Tile, Context.viewRange)) {
            ChangeState(new WolfDash());
        } else {
            ChangeState(new WolfRoam());
        }
    }
}
