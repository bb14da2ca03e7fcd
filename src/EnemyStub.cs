/*
 * Bare enemy that starts its required EnemyStubStateContext in EnemyStubIdle and ignores bullet
 * hits.
 */
using System.Collections.Generic;
using UnityEngine;
using Utility.Audio;

[RequireComponent(typeof(EnemyStubStateContext))]
public class EnemyStub : Enemy
{
	[Header("Enemy Specific Settings")]
	private EnemyStubStateContext stateContext;

	protected override void Start()
	{
		base.Start();

		stateContext = GetComponent<EnemyStubStateContext>();
		// Runs after base.Start, so Player and the enemy table are set before the first state.
		stateContext.SetInitialState(new EnemyStubIdle());
	}

	protected override void OnBulletHit(List<GameObject> message_data)
	{
		// Empty Method
	}
}
