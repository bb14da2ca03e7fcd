/*
 * Fires in the player's facing direction, with a guard, input lock and cooldown. After 0.1 seconds
 * a destructible tile directly ahead is turned into floor; if there is none, a bullet owned by the
 * player spawns at the muzzle. Reload clears isShooting and restores input after cooldown seconds.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;

public class Shotgun : SpecialItem
{
    public Bullet bulletPrefab;
    private bool isShooting;
    public float cooldown;
    /// <summary>
    /// Clears the guard whenever the object is enabled, so a leftover true cannot block use.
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
        player.ChangeAnimationState("ShootShotgun", player.GetDirection());
        yield return new WaitForSeconds(.1f);
        AudioManager.Instance.Play(AudioTrigger.SHOTGUN_SHOOT);
        if (player.CameraShake != null)
        {
            player.CameraShake.Shake(.1f);
        }
        // Only the single tile next to the player is checked. When it is destructible no bullet is
        // created.
        if (player.GetTileType(player.Tile + player.GetDirection(), true) == TileType.DESTRUCTIBLE)
        {
            DestroyDestructible(player.Tile + player.GetDirection(), player);
        }
        else
        {
            Bullet bullet_instance = Instantiate(bulletPrefab, player.playerMuzzle.transform.position, Quaternion.identity) as Bullet;
            bullet_instance.Direction = player.GetDirection();
            bullet_instance.Owner = player;
        }
        // Input stays locked until Reload finishes, 0.1 seconds plus cooldown after Use.
        player.StartCoroutine(Reload(player));
    }

    IEnumerator Reload(Player player)
    {
        yield return new WaitForSeconds(cooldown);
        isShooting = false;
        player.ReactivateMovement(Player.InputFlags.All);
    }

    private void DestroyDestructible(Point destructible_tile, Player player)
    {
        // Clears the destructible by overwriting its tile type with FLOOR in the player's room.
        player.Room.SetTileType(destructible_tile.x, destructible_tile.y, TileType.FLOOR);
    }
}
