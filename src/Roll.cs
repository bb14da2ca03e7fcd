/*
 * Roll ability. While no roll is active, it locks input, makes the player invulnerable and moves
 * them along their facing for the length of the roll animation clip. When the next tile is
 * blocked, the player stops at the center of the current tile. Use returns true even when a roll
 * is already underway.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;

public class Roll : ActiveItem
{


	private bool isRolling;

	public override bool Use(Player player)
	{
		if (!this.isRolling)
		{
			AudioManager.Instance.Play(AudioTrigger.ABILITY_ROLL);
			player.DisableMovement(Player.InputFlags.All, false);
			player.isInvulnerable = true;
			this.isRolling = true;
			player.StartCoroutine(RollRoutine(player));
		}

		return true;
	}
	
	IEnumerator RollRoutine(Player player)
	{
		SimpleAnimatorController sac = player.GetComponent<SimpleAnimatorController>();
		player.ChangeAnimationState("Roll", player.GetDirection());
		Vector3 position = player.transform.position; 
		// The movement direction is read once here, while the per-frame target tile uses the
		// current facing.
		Vector3 direction = new Vector3(player.GetDirection().x, 0, player.GetDirection().y);

		for (float time = 0.0f; time < sac.CurrentAnimationClip.length; time += Time.deltaTime)
		{
			Point target_tile = player.Tile + player.GetDirection();
			// Both are sampled before the yield, so they reflect the player's tile at the start of
			// the frame.
			Vector3 tile_position = new Vector3(player.Tile.x, 0, player.Tile.y);
			yield return null;

			Vector3 movement;
			if (player.IsTraversable(target_tile))
			{
				// Open tile ahead: move a full step of speed times frame time.
				movement = direction * player.Data.Speed * Time.deltaTime;
			}
			else if((direction.x < 0 && position.x > tile_position.x) || (direction.x > 0 && position.x < tile_position.x) ||
			        (direction.z < 0 && position.z > tile_position.z) || (direction.z > 0 && position.z < tile_position.z))
			{
				// Blocked ahead but short of the current tile's center: keep moving, clamped to
				// stop exactly on the center. A point 0.1 from the center with a 0.3 step moves
				// only 0.1.
				movement = direction * player.Data.Speed * Time.deltaTime;
				Vector3 distance_to_tile_position = tile_position - position;

				if (distance_to_tile_position.sqrMagnitude < movement.sqrMagnitude)
					movement = distance_to_tile_position;
			}
			else
			{
				// Blocked and at or past the center: the frame adds no movement, while time still
				// advances toward the clip length.
				continue;
			}

			position += movement;			
			player.transform.position = position;
		}
		
		
		player.isInvulnerable = false;
		this.isRolling = false;
		player.ReactivateMovement(Player.InputFlags.All);
	}
}
