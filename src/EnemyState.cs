/*
 * Base for enemy AI states whose Context is an Enemy. SpotPlayer stops the enemy and freezes its
 * animator. It shows a spot mark and plays a sound, waits spotDuration, then restores the animator
 * speed and removes the mark.
 */
using System.Collections;
using UnityEngine;
using Utility.Audio;

public abstract class EnemyState<T> : State<T> where T : Enemy
{
	public bool IsInRange (Vector3 spotter, Vector3 target, float range)
	{
		return Vector3.Distance(spotter, target) < range;
	}

	protected IEnumerator SpotPlayer()
	{
		Object spot_mark_prefab  = Resources.Load("FX/SpotMark");
		float animation_speed = 0;
		Animator animator = this.Context.gameObject.GetComponent<Animator>();

		// An Animator on the enemy object is used first, then one among its children. One must
		// exist, or reading its speed fails.
		if (!this.Context.gameObject.GetComponent<Animator>())
		{
			animator = this.Context.gameObject.GetComponentInChildren<Animator>();
		}

		animation_speed = animator.speed;
		animator.speed = 0;

		Context.StopMovement();

		Vector3 spot_mark_position = new Vector3(Context.transform.position.x, Context.transform.position.y + 1, Context.transform.position.z + 1.5f);
		Context.spotMarkInstance = Object.Instantiate(spot_mark_prefab, spot_mark_position, Quaternion.identity) as GameObject;
		Context.spotMarkInstance.transform.SetParent(Context.transform);
		AudioManager.Instance.Play(Context.spotAudioTrigger);

		yield return new WaitForSeconds(Context.spotDuration);

		animator.speed = animation_speed;

		Object.Destroy(Context.spotMarkInstance);
	}
}
