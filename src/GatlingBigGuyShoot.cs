/*
 * Fires one burst from the big guy. Update starts CustomShoot whenever CanShoot is true; the
 * coroutine takes the lane direction to the player once and clears CanShoot before it yields, so
 * only one burst runs and every round flies the same way. The burst waits on SpotPlayer, plays the
 * start clip, fires roundsPerShot bullets spaced by fireSpeed, plays the cooldown clip, restores
 * CanShoot and moves on to idle or roam.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;

public class GatlingBigGuyShoot : EnemyState<GatlingBigGuy>
{
    public override void Enter()
    {
        // Targets the tile it already stands on, at its current movement speed.
        Context.MoveToTile(Context.Tile, Context.MovementSpeed);
    }

    public override void Update()
    {
        if (Context.CanShoot)
        {
            Context.StartCoroutine(CustomShoot());
        }
    }

    public override void Exit()
    {
        Context.MoveToTile(Context.Tile, Context.MovementSpeed);
    }

    private IEnumerator CustomShoot()
    {
        // Se deberia de ejecutar solo una vez
        Point shootDirection = Context.GetTileDirectionOnSameLane(Context.Player.Tile);
        // Cleared before the first yield, so Update, which runs every frame, cannot start a second
        // burst.
        Context.CanShoot = false;

        yield return Context.StartCoroutine(SpotPlayer());

        Context.ChangeAnimationState("ShootStart", shootDirection);
        yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length);
        
        // Five rounds with a fireSpeed of 0.1, for example, take about half a second of firing.
        for (int i = 0; i < Context.roundsPerShot; ++i)
        {
            Context.cameraShake.Shake(0.025f);
            AudioManager.Instance.Play(Context.shootAudioTrigger, Context.transform.position);
            // Each bullet spawns at the muzzle with no rotation, and its Direction and Owner are
            // then set.
            Bullet bullet = GameObject.Instantiate(Context.bulletPrefab, Context.muzzle.transform.position, Quaternion.identity) as Bullet;
            bullet.Direction = shootDirection;
            bullet.Owner = Context;
            yield return new WaitForSeconds(Context.fireSpeed);
        }

        yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length);
        Context.ChangeAnimationState("Cooldown", shootDirection);
        yield return new WaitForSeconds(Context.animator.CurrentAnimationClip.length);
        Context.CanShoot = true;

        // Values 51 to 99 (49 in 100) go to idle and the rest to roam.
        if (Random.Range(0, 100) > 50)
        {
            ChangeState(new GatlingBigGuyIdle());
        }
        else
        {
            ChangeState(new GatlingBigGuyRoam());
        }
    }
}
