/*
 * Turns the gatling gun toward targetDirection before it shoots. If it already faces that way it
 * shoots at once; otherwise it plays the turn clip, waits turnTime, commits the new facing, and
 * shoots only when IsTraversable accepts the player's tile, else it returns to idle.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;

public class GatlingGunTrack : EnemyState<GatlingGun>
{
    public override void Enter()
    {
        if (Context.currentDirection == Context.targetDirection)
        {
            ChangeState(new GatlingGunShoot());
        }
        else
        {
            Context.StartCoroutine(RotateToTarget());
        }
    }

    public override void Update()
    {
        
    }

    private IEnumerator RotateToTarget()
    {
        Context.ChangeAnimationState("Turn", Context.currentDirection);

        AudioManager.Instance.Play(AudioTrigger.GATLINGGUN_TURN);

        // The facing changes only after the full turn time has passed.
        yield return new WaitForSeconds(Context.turnTime);
        Context.currentDirection = Context.targetDirection;

        if (Context.IsTraversable(Context.Player.Tile, true))
        {
            ChangeState(new GatlingGunShoot());
        }
        else
        {
            ChangeState(new GatlingGunIdle());
        }
    }

    public override void Exit()
    {
    }
}
