using UnityEngine;
using System.Collections;

public class BoarCharge : EnemyState<Boar>
{
    public override void Enter()
    {
        Context.StartCoroutine(Charge());
    }

    public override void Update()
    {
    }

    public override void Exit()
    {
        Context.StopAllCoroutines();
    }

    /// <summary>
    /// Spot, then charge along chargeDirection for blocksUntilStop tiles, or up to the last open
    /// tile before something blocks the lane, then go idle.
    /// </summary>
    private IEnumerator Charge()
    {
        Context.ChangeAnimationState("Idle", Context.chargeDirection);
        yield return Context.StartCoroutine(SpotPlayer());

        Point target = Context.Tile;
        for (int i = 0; i < Context.blocksUntilStop && Context.IsTraversable(target + Context.chargeDirection, false); i++)
        {
            target += Context.chargeDirection;
        }

        // The path runs straight along the lane, and arriving on its last tile ends the movement.
        if (Context.MoveToTile(target, Context.chargeSpeed, "Charge"))
        {
            while (Context.Movement != Enemy.MovementType.None)
            {
                yield return null;
            }
        }

        ChangeState(new BoarIdle());
    }
}
