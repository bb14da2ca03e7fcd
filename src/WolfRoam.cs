/*
 * Wolf state that wanders using the Enemy roaming helpers until its walk budget runs out, then
 * returns to WolfIdle. It switches to WolfDash when the player is seen ahead, and tries a jump
 * whenever a step ends.
 */
using UnityEngine;

public class WolfRoam : EnemyState<Wolf> {
    public override void Enter() {
        Context.ResetTilesToWalk();
        if (!Context.RoamRandomly("Walk")) {
            ChangeState(new WolfIdle());
        }
    }

    public override void Update() {
        if (Context.isJumping) {
            // Zeroing the budget makes the wolf go idle once the jump has ended and it stops.
            Context.tilesToWalk = 0;
            return;
        }
        if (Context.IsVisible(Context.Player.Tile, Context.MovementDirection, Context.viewRange)) {
            ChangeState(new WolfDash());
            return;
        }
        if (Context.Movement == Enemy.MovementType.None) {
            if (Context.tilesToWalk <= 0) {
                ChangeState(new WolfIdle());
            }
            else {
                // After a stop with budget left, a jump is tried before choosing the next random
                // step.
                if (Context.TryJumping(false)) {return;}
                if (!Context.RoamRandomly("Walk")) {
                    ChangeState(new WolfIdle());
                }
            }
        }
    }

    public override void Exit() {
    }
}
