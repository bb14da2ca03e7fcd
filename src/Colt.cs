/*
 * Fires one bullet in the player's facing direction. The isShooting guard allows only one shot at
 * a time. Shoot locks all input, plays the gun animation and, after 0.1 seconds, spawns a bullet
 * at the muzzle owned by the player. It then hands over to Reload, which waits cooldown seconds
 * before clearing the guard and restoring input.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;
public class Colt : SpecialItem {

    public Bullet bulletPrefab;
    private bool isShooting;
    public float cooldown;
    /// <summary>
    /// Clears the guard each time the object is enabled, so a leftover true cannot block use after
    /// re-enabling.
    /// </summary>
    private void OnEnable()
    {
        isShooting = false;
    }

    public override bool Use(Player player)
    {
        if (!isShooting)
        {
            isShooting = true;
            player.StartCoroutine(Shoot(player));
            return true;
        }
        return false;
    }

    IEnumerator Shoot(Player player)
    {
        player.DisableMovement(Player.InputFlags.All, false);
        player.ChangeAnimationState("ShootGun", player.GetDirection());
        yield return new WaitForSeconds(.1f);
        AudioManager.Instance.Play(AudioTrigger.COLT_SHOOT);
        Bullet bullet_instance = Instantiate(bulletPrefab, player.playerMuzzle.transform.position, Quaternion.identity) as Bullet;
        bullet_instance.Direction = player.GetDirection();
        bullet_instance.Owner = player;
        if (player.CameraShake != null)
        {
            player.CameraShake.Shake(.1f); 
        }
        // Reload also runs on the player, so input stays locked for 0.1 seconds plus cooldown in
        // total.
        player.StartCoroutine(Reload(player));
    }

    IEnumerator Reload(Player player)
    {
        yield return new WaitForSeconds(cooldown);
        isShooting = false;
        player.ReactivateMovement(Player.InputFlags.All);
    }
}
