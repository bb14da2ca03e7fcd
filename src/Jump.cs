/*
 * Jump ability. When the tile in the player's input direction holds a chest, destructible or bomb
 * and the tile beyond is traversable, the player loses input, becomes invulnerable and is carried
 * two tiles by a coroutine. The coroutine waits until the jump animation is near its end before
 * restoring control.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;

public class Jump : ActiveItem
{

	public bool isJumping = false;
	public float jumpSpeed;

	public override bool Use(Player player)
	{
		// A zero input direction gives nothing to jump toward, so the call returns false.
		if (!this.isJumping && player.LatestInputDirection != Point.Zero)
		{
			Point input_direction = player.GetLatestInputDirection();
			Point obstruction_tile = player.Tile + input_direction;
			Point destination_tile = player.Tile + (input_direction * 2);
			switch (player.GetTileType(obstruction_tile, true))
			{
				case TileType.CHEST_COMMON:
				case TileType.CHEST_RARE:
				case TileType.CHEST_SPECIAL:
				case TileType.DESTRUCTIBLE:
				case TileType.BOMB:
					if(player.IsTraversable(destination_tile))
					{
						AudioManager.Instance.Play(AudioTrigger.ABILITY_JUMP);
						player.ChangeAnimationState("Jump", player.GetDirection());
						player.DisableMovement(Player.InputFlags.All, false);
						player.isInvulnerable = true;
						this.isJumping = true;
						// Tile (x, y) maps to world (x, 0, y). Items are ScriptableObjects and
						// cannot run coroutines, so the player hosts this one.
						player.StartCoroutine(this.MoveToPosition(new Vector3(destination_tile.x, 0, destination_tile.y), player));
						return true;
					}
					break;
			}
		}
		return false;
	}
	
	IEnumerator MoveToPosition(Vector3 target_position, Player player)
	{
		Vector3 startPosition = player.transform.position;
		Vector3 targetPosition = target_position;
		// Two tiles at a jumpSpeed of 4 give 0.5 seconds.
		float duration = (Vector3.Distance(startPosition, targetPosition) / jumpSpeed);	// Duration proportional to distance
		float time = 0.0f;

		// Lerp clamps t at 1, so the position lands exactly on the target once time reaches
		// duration, which ends the loop.
		while( Vector3.Distance(player.transform.position, targetPosition) > 0.0f )
		{
			yield return 0;
			time += Time.deltaTime;
			player.transform.position = Vector3.Lerp(startPosition, targetPosition, time/duration);
		}

		// Control returns half a second before the current animation state's length has elapsed.
		yield return new WaitForSeconds(player.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).length - 0.5f);
		player.isInvulnerable = false;
		this.isJumping = false;
		player.ReactivateMovement(Player.InputFlags.All);
	}
}
