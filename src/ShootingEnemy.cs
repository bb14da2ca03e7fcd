using UnityEngine;
using System.Collections.Generic;
using Utility.Audio;

/// <summary>
/// Base for enemies that fire Bullets from a muzzle. The shoot states clear CanShoot while a shot
/// runs and set it again when the cooldown is over.
/// </summary>
public abstract class ShootingEnemy : Enemy
{
	[Header("Shooting Settings")]
	public Bullet bulletPrefab;
	public Transform muzzle;
	public AudioTrigger shootAudioTrigger;
	public float shotCooldown;
	public string shootAnimation;

	public bool CanShoot { get; set; } = true;

	protected override void OnBulletHit(List<GameObject> message_data)
	{
		// message_data[0] is the object that was hit and message_data[1] is the bullet.
		if (message_data[0] != null)
		{
			int damage = message_data[1].GetComponent<Bullet>().damage;

			Player player = message_data[0].GetComponent<Player>();
			if (player != null)
			{
				player.GetDamage(this, damage);
				return;
			}

			Enemy enemy = message_data[0].GetComponent<Enemy>();
			if (enemy != null)
			{
				enemy.CurrentHealth -= damage;
			}
		}
	}
}
