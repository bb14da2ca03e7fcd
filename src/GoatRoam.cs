/*
 * Walks the goat randomly and switches to a charge when the player is seen in the facing direction
 * on a shared lane. Between steps it keeps roaming while tilesToWalk is above zero and otherwise
 * idles; Exit resets the orientation and stops the goat's coroutines.
 */
using UnityEngine;

public class GoatRoam : EnemyState<Goat>
{
    private Point chargeDirection;

    public override void Enter()
    {
        Context.ResetTilesToWalk();
        // If even the first step fails, the goat idles right away.
        if (!Context.RoamRandomly("Walk"))
        {
            ChangeState(new GoatIdle());
        }
    }

    public override void Update()
    {
        if (Context.IsVisible(Context.Player.Tile, Context.MovementDirection, Context.viewRange))
        {
            chargeDirection = Context.GetTileDirectionOnSameLane(Context.Player.Tile);
            if (chargeDirection != new Point(0, 0))
            {
                ChangeState(new GoatCharge(chargeDirection));
            }
        }
        else
        {
            // New steps are picked only after the current move ends.
            if (Context.Movement == Enemy.MovementType.None)
            {
                if (Context.tilesToWalk > 0)
                {
                    if (!Context.RoamRandomly("Walk"))
                    {
                        ChangeState(new GoatIdle());
                    }
                }
                else
                {
                    ChangeState(new GoatIdle());
                }
            }
        }
    }

    public override void Exit()
    {
        Context.ResetAnimationOrientation();
        Context.StopAllCoroutines();
    }
}
