using System.Collections;
using UnityEngine;
using Utility.Audio;

/// <summary>
/// CanShoot stays false for the whole sequence: the spot pause, 0.2 s for the sprite, the shot,
/// then shotCooldown seconds.
/// </summary>
public abstract class EnemyShoot<CONTEXT> : EnemyState<CONTEXT> where CONTEXT : ShootingEnemy
{
	/// <summary>
	/// The shoot animation may flip the sprite, so leaving the state restores positive x scale.
	/// </summary>
	public override void Exit ()
	{
		this.Context.ResetAnimationOrientation();
	}

	// Coroutine(s)
	/// <summary>
	/// Method that holds all the logic for shooting. (Animation, Bullet instantation, cooldown, etc.)
	/// </summary>
	protected IEnumerator Shoot(Point shoot_direction)
	{
		// Disable Shooting
		Context.CanShoot = false;

		// Spot Player
		yield return Context.StartCoroutine(this.SpotPlayer());

		// Animate
		Context.ChangeAnimationState(Context.shootAnimation, shoot_direction);

		// Wait for the animator sprite to update
		yield return new WaitForSeconds(0.2f);

		// Shot
		Bullet bullet = Object.Instantiate(Context.bulletPrefab, Context.muzzle.position, Quaternion.identity) as Bullet;

		bullet.Direction = shoot_direction;
		bullet.Owner = Context;

		AudioManager.Instance.Play(Context.shootAudioTrigger, Context.transform.position);

		Context.cameraShake.Shake(0.15f);

		// Wait for next shot
		yield return new WaitForSeconds(Context.shotCooldown);

		// Enable Shooting
		Context.CanShoot = true;
	}
}
