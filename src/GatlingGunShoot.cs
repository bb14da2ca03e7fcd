/*
 * Fires one burst from the gatling gun along the stored target direction and then hands over to
 * cooldown. Enter clears the damage record and starts the burst coroutine, which waits on
 * SpotPlayer, commits the facing and fires roundsPerShot bullets spaced by fireSpeed.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;

public class GatlingGunShoot : EnemyState<GatlingGun>
{
    public override void Enter()
    {
        // Clearing here lets every object be damaged again by the new burst.
        Context.DamagedObjects.Clear();
        Context.StartCoroutine(ShootGun(Context.targetDirection));
    }

    public override void Update()
    {

    }

    private IEnumerator ShootGun(Point direction)
    {
        Context.canShoot = false;
        yield return Context.StartCoroutine(SpotPlayer());

        // From here on the gun counts as facing the target, and idle compares later targets
        // against this facing.
        Context.currentDirection = Context.targetDirection;
        Context.ChangeAnimationState("Shoot", Context.targetDirection);

        for (int i = 0; i < Context.roundsPerShot; ++i)
        { 
            Context.cameraShake.Shake(0.01f);
            AudioManager.Instance.Play(AudioTrigger.GATLINGGUN_SHOOT);
            Bullet bullet_instance = GameObject.Instantiate(Context.bullet, Context.muzzle.transform.position, Quaternion.identity) as Bullet;
            bullet_instance.Direction = direction;
            bullet_instance.Owner = Context;
            yield return new WaitForSeconds(Context.fireSpeed);
        }

        ChangeState(new GatlingGunCooldown());
    }

    public override void Exit()
    {
    }
}
