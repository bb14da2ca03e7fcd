/*
 * Walks GatlingBigGuy around at random and switches to shooting once the player is in view.
 */
using UnityEngine;

public class GatlingBigGuyRoam : EnemyState<GatlingBigGuy>
{
    public GatlingBigGuyRoam()
    {
    }

    public override void Enter()
    {
        Context.ResetTilesToWalk();
        if (Context.RoamRandomly("Walk") == false) ChangeState(new GatlingBigGuyIdle());
    }

    public override void Update()
    {
		if (Context.IsVisible(Context.Player.Tile, Context.MovementDirection, Context.viewRange)) ChangeState(new GatlingBigGuyShoot());
		else if (Context.Movement == Enemy.MovementType.None)
        {
            // Only checked between moves; goes idle once tilesToWalk, reset on Enter, reaches zero
            // or no new walk can start.
            if (Context.tilesToWalk <= 0 || !Context.RoamRandomly("Walk"))ChangeState(new GatlingBigGuyIdle());
        }
		
    }

    public override void Exit()
    {
		
    }
}
