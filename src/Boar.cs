/*
 * Boar enemy that sets its display name and starts in the idle state. It has no reaction to bullet
 * hits, because its OnBulletHit override is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using Utility.Audio;

[RequireComponent( typeof( BoarStateContext ) )]
public class Boar : Enemy
{

	[Header("Enemy Specific Settings")]
	public float chargeSpeed;
	public int blocksUntilStop;
	public float footstepSoundFrequency;

	/// <summary>
	/// Hidden from the Inspector, so designers cannot edit it there.
	/// </summary>
	[HideInInspector]
	public Point chargeDirection;

	private BoarStateContext stateContext;

	protected override void Start()
	{
		base.Start();

		this.enemyName = "Boar";

		stateContext = GetComponent<BoarStateContext>();
		
		stateContext.SetInitialState(new BoarIdle());

	}

	protected override void OnBulletHit(List<GameObject> message_data)
	{
	}



}
