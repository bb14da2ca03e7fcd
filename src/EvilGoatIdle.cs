/*
 * Keeps the evil goat standing for a random idle span while it watches for the player. When the
 * player is visible and on the same row or column, it switches to a charge in that direction;
 * otherwise, once the span runs out, it switches to roaming.
 */
using UnityEngine;

public class EvilGoatIdle : State<EvilGoat>
{
    private Point chargeDirection;

    private float duration;

    public override void Enter()
    {
        // A zero movement direction means the goat has not moved yet, so it faces down.
        if (Context.MovementDirection == new Point(0, 0))
        {
            Context.ChangeAnimationState("Idle", new Point(0, -1));
        }
        else
        {
            Context.ChangeAnimationState("Idle", Context.MovementDirection);
        }

        duration = Random.Range(Context.minIdleDuration, Context.maxIdleDuration);
    }

    public override void Update()
    {
        duration -= Time.deltaTime;

        if (Context.IsVisible(Context.Player.Tile, Context.viewRange))
        {
            chargeDirection = Context.GetTileDirectionOnSameLane(Context.Player.Tile);
            // A zero direction means the player is visible but not on a shared lane; in that case
            // the timeout branch is skipped for this frame.
            if (chargeDirection != new Point(0, 0))
            {
                ChangeState(new EvilGoatCharge(chargeDirection));
            }
        }
        else if(duration <= 0)
        {
            ChangeState(new EvilGoatRoam());

        }
    }

    public override void Exit()
    {
        Context.StopAllCoroutines();
    }
}
