/*
 * Wolf state that charges at the player one tile at a time along a lane. Enter locks the player's
 * tile as the target and starts a coroutine that waits for SpotPlayer, then takes the first step
 * and sets isDashing. From then on, Update keeps re-aiming while the player stays visible. It
 * falls back to WolfIdle once the wolf reaches its target, cannot move, or loses sight of the
 * player.
 */
using System.Collections;

public class WolfDash : EnemyState<Wolf> {
    private bool isDashing;
    private Point dashDirection;
    private Point dashTarget;

    public override void Enter() {
        Context.StopMovement();

        dashTarget = Context.Player.Tile;
        dashDirection = Context.GetTileDirectionOnSameLane(Context.Player.Tile);

        isDashing = false;
        Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.WOLF_DASH);

        Context.StartCoroutine(Dash());
    }

    public override void Update() {
        // While a jump is in flight the dash logic waits, as every wolf state does.
        if (Context.isJumping) { return; }

        if (isDashing) {
            // Reaching the player's tile or the locked target triggers a fresh visibility check
            // using viewRange.
            if (Context.Tile == Context.Player.Tile || Context.Tile == dashTarget) {
                if (Context.IsVisible(Context.Player.Tile, Context.viewRange)) {
                    dashTarget = Context.Player.Tile;
                    dashDirection = Context.GetTileDirectionOnSameLane(Context.Player.Tile);
                    Context.MoveToTile(Context.Tile + dashDirection, Context.dashSpeed, "Dash");
                } else {
                    ChangeState(new WolfIdle());
                }
            } else if (Context.Movement == Enemy.MovementType.None) {
                if (Context.IsVisible(Context.Player.Tile, 20)) {
                    dashTarget = Context.Player.Tile;
                    dashDirection = Context.GetTileDirectionOnSameLane(Context.Player.Tile);
                    Context.MoveToTile(Context.Tile + dashDirection, Context.dashSpeed, "Dash");
                } else {
                    // With the player out of sight, the wolf first tries to hop an obstacle ahead.
                    // Otherwise it keeps stepping toward the last locked target, giving up to
                    // WolfIdle when a step fails or the target is reached.
                    if (Context.TryJumping(false)) { return; }
                    
                    if (Context.Tile != dashTarget) {
                        if (!Context.MoveToTile(Context.Tile + dashDirection, Context.dashSpeed, "Dash")) {
                            ChangeState(new WolfIdle());
                        }
                    } else {
                        ChangeState(new WolfIdle());
                    }
                }
            }
        }
    }

    public override void Exit() {

    }

    private IEnumerator Dash() {
        // isDashing stays false until SpotPlayer finishes, so Update does nothing during that
        // wait.
        yield return Context.StartCoroutine(SpotPlayer());
        
        Context.MoveToTile(Context.Tile + dashDirection, Context.dashSpeed, "Dash");
        isDashing = true;
    }
}
