/*
 * Idle state: plays the enemy's Idle clip, counts down a random 1.0 to 1.1 seconds of frame time,
 * then switches to a new STATE instance.
 */
using UnityEngine;

public class EnemyIdle<CONTEXT, STATE> : EnemyState<CONTEXT> where CONTEXT : Enemy where STATE : State<CONTEXT>, new ()
{
	private float duration;

	public override void Enter ()
	{
		Context.ChangeAnimationState("Idle");

		this.duration = UnityEngine.Random.Range(1.0f, 1.1f);
	}

	public override void Update ()
	{
		this.duration -= Time.deltaTime;
		if (this.duration <= 0)
		{
			ChangeState(new STATE());
		}
	}

	public override void Exit ()
	{

	}
}
