using UnityEngine;

public class BoarIdle : EnemyState<Boar>
{
    public override void Enter()
    {
        // A zero movement direction, as before the first charge, falls back to facing (0, -1).
        if (Context.MovementDirection == new Point(0, 0))
        {
            Context.ChangeAnimationState("Idle", new Point(0, -1));
        }
        else
        {
            Context.ChangeAnimationState("Idle", Context.MovementDirection);
        }
    }

    public override void Update()
    {
        // The boar waits in place until it sees the player along a row or column.
        if (Context.IsVisible(Context.Player.Tile, Context.viewRange))
        {
            Context.chargeDirection = Context.GetTileDirectionOnSameLane(Context.Player.Tile);
            ChangeState(new BoarCharge());
        }
    }

    public override void Exit()
    {
    }
}
