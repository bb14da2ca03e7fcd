using UnityEngine;
using System.Collections;

public class BanditShoot : EnemyState<Bandit>
{
	private Point shootDirection;

	public override void Enter()
	{

		// The direction is fixed once on entry and is not updated while firing.
		Context.StopMovement();

		this.shootDirection = Context.GetTileDirectionOnSameLane( Context.Player.Tile );

		if ( Context.GetTileType( Context.Player.Tile, false ) == TileType.BUILDING )
		{
			this.ChangeState( new BanditRoam() );
			return;
		}

		if( Context.CheckIfShouldAlign( shootDirection ) )
		{
			// Snaps to the tile centre, with tile y mapped to world z.
			Context.transform.position = new Vector3( Context.Tile.x, 0.0f, Context.Tile.y );
		}

		Context.StartCoroutine( this.CustomShoot() );
	}

	public override void Update()
	{

		// CustomShoot clears CanShoot first, so only one shooting run is active at a time.
		if( Context.CanShoot ) {
			Context.StartCoroutine( this.CustomShoot() );
		}

	}

	public override void Exit()
	{
		// Moves onto its current tile so it settles there on leaving.
		Context.MoveToTile(Context.Tile, Context.MovementSpeed, null);
	}

	/// <summary>
	/// This shoot script allows to shoot bullets more rapidly and
	/// delayes the animation
	/// </summary>
	private IEnumerator CustomShoot() {
		// Clip lengths below are read straight after each animation change, so each wait matches
		// that clip.
		Context.CanShoot = false;

		// Spot Player
		yield return Context.StartCoroutine( SpotPlayer() );

		// Start Shooting
		Context.ChangeAnimationState( "ShootStart", this.shootDirection );

		// Wait for start shooting animation to complete
		yield return new WaitForSeconds( Context.animator.CurrentAnimationClip.length );

		// Check for bomb
		if ( Context.SeesBomb() ) {
			// A seen bomb aborts the shot: no bullet is fired and no cooldown applies.
			Context.ChangeAnimationState( "ShootAbort", this.shootDirection );

			// Wait for end shooting animation to complete
			yield return new WaitForSeconds( Context.animator.CurrentAnimationClip.length );
		}
		else
		{
			Context.ChangeAnimationState( "ShootEnd", this.shootDirection );

			Bullet bullet = GameObject.Instantiate( Context.bulletPrefab, Context.muzzle.position, Quaternion.identity ) as Bullet;
			bullet.Direction = this.shootDirection;
			bullet.Owner = Context;

			Utility.Audio.AudioManager.Instance.Play( Context.shootAudioTrigger, Context.transform.position );
			// Each shot shakes the camera for 0.15.
			Context.cameraShake.Shake( 0.15f );

			// Wait for end shooting animation to complete
			yield return new WaitForSeconds( Context.animator.CurrentAnimationClip.length );

			// The cooldown starts only after the end animation.
			yield return new WaitForSeconds( Context.shotCooldown );
		}

		// CanShoot is restored before leaving this state.
		Context.CanShoot = true;

		// Same odds as at spawn: 49% idle, 51% roam.
		if( Random.Range( 0, 100 ) > 50 )
		{
            this.ChangeState( new BanditIdle() );
		}
		else
		{
            this.ChangeState( new BanditRoam() );
		}

	}


}
