/*
 * Default wolf state: the wolf stands facing its last movement direction for a random time and
 * switches to WolfDash as soon as the player is visible. When the time runs out, it roams if any
 * direction is open and otherwise tries to jump a neighbouring wall.
 */
using System.Collections.Generic;
using UnityEngine;

public class WolfIdle : State<Wolf> {
    private float duration;

    public override void Enter() {
        // With no previous movement, the wolf faces (0,-1).
        if (Context.MovementDirection != new Point(0, 0)) {
            Context.ChangeAnimationState("Idle", Context.MovementDirection);
        } else {
            Context.ChangeAnimationState("Idle", new Point(0,-1));
        }
        duration = Random.Range(Context.minIdleDuration, Context.maxIdleDuration);
    }

    public override void Update() {
        duration -= Time.deltaTime;

        // A jump in progress restarts the idle timer, so the countdown only begins after landing.
        if (Context.isJumping) {
            duration = Random.Range(Context.minIdleDuration, Context.maxIdleDuration);
            return;
        }

        Context.ChangeAnimationState("Idle");

        // This overload takes no facing direction, unlike the one WolfRoam and WolfInvestigate
        // use.
        if (Context.IsVisible(Context.Player.Tile, Context.viewRange)) {
            ChangeState(new WolfDash());
            return;
        }

        // Once duration is at or below zero it stays there, so a boxed-in wolf that finds no jump
        // retries every frame.
        if (duration <= 0) {
            CheckForMovementOptions();
        }
    }

    public override void Exit() {

    }

    

    /*
        decides what to do after idling
        roams if possible, otherwise tries to jump
    */
    private void CheckForMovementOptions() {
        List<Point> possible_moves = new List<Point>(Context.GetPossibleDirections(Context.Tile));

        // wolf is boxed in
        if (possible_moves.Count == 0) {
            CheckForJumpableWall();
        }
        // wolf can move
        else {
            ChangeState(new WolfRoam());
        }
    }

    private bool CheckForJumpableWall() {
        List<Point> jump_directions = new List<Point>() { // create the possible jumping directions
            new Point(1, 0), new Point(-1, 0), new Point(0, 1), new Point(0, -1) };
        

        // check the directions in a random order for a jumpable wall
        if (Random.Range(0, 2) == 0) {
            for (int i = 0; i < jump_directions.Count; i++) {
                if (Context.TryJumping(false, jump_directions[i])) { return true; }
            }
        } else {
            for (int i = jump_directions.Count - 1; 0 <= i; i--) {
                if (Context.TryJumping(false, jump_directions[i])) { return true; }
            }
        }
        return false; 
    }
}
