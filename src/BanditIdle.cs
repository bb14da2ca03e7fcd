/*
 * Bandit idle state: it waits for a random time, or for one spit animation, and then roams. It
 * switches to shooting as soon as the player is in view.
 */
using UnityEngine;

public class BanditIdle : EnemyState<Bandit>
{
	private float duration;

	public override void Enter()
	{
		// A roll of 11 to 99 gives a plain idle (89 in 100); the rest play the spit animation and
		// its sound.
		if( Random.Range( 0, 100 ) > 10 )
		{
			Context.ChangeAnimationState( "Idle" );

			this.duration = Random.Range( Context.minIdleDuration, Context.maxIdleDuration );
		}
		else
		{
			Context.ChangeAnimationState( "IdleSpit" );

			Utility.Audio.AudioManager.Instance.Play( Utility.Audio.AudioTrigger.BANDIT_SPIT );

			this.duration = Context.animator.CurrentAnimationClip.length;
		}
	}

	public override void Update()
	{
		// The check runs before the subtraction, so the state lasts at least one frame even with a
		// zero duration.
		if( this.duration <= 0 )
		{
            this.ChangeState( new BanditRoam() );
		}

		this.duration -= Time.deltaTime;

		if( this.Context.IsVisible( this.Context.Player.Tile, this.Context.viewRange ) )
		{
			this.ChangeState( new BanditShoot() );
		}
	}

	public override void Exit()
	{

	}

}
