/*
 * Bandit roaming state: it walks random tiles and goes back to Idle when roaming fails or its tile
 * count runs out. It switches to Shoot when the player is seen along its movement direction.
 */
using UnityEngine;

public class BanditRoam : EnemyState<Bandit>
{


	public override void Enter()
	{
        Context.ResetTilesToWalk();
		if ( !Context.RoamRandomly( "Walk" ) )
		{
            this.ChangeState( new BanditIdle() );
		}
	}

	public override void Update()
	{
		if( this.Context.IsVisible( this.Context.Player.Tile, Context.MovementDirection, Context.viewRange ) )
		{
            this.ChangeState( new BanditShoot() );
        }
		else 
		if( Context.Movement == Enemy.MovementType.None )
		{
			// A new random walk is only tried once the current movement has stopped. The tile
			// count is checked first, so RoamRandomly is not called when no tiles remain.
			if( ((Bandit)this.Context).tilesToWalk <= 0 || !Context.RoamRandomly( "Walk" ) )
			{
				this.ChangeState( new BanditIdle() );
			}
		}
	}

	public override void Exit()
	{

	}

}
