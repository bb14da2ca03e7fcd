/*
 * Holds the stub enemy in its idle animation for a random span between its minimum and maximum
 * idle durations, counts that span down each frame, then hands the enemy to the roam state.
 */
using UnityEngine;

public class EnemyStubIdle : EnemyState<EnemyStub>
{
    private float idleDuration;

    public override void Enter()
    {
        Context.ChangeAnimationState("Idle");
        idleDuration = Random.Range(Context.minIdleDuration, Context.maxIdleDuration);
    }

    public override void Exit()
    {

    }

    public override void Update()
    {
        if (idleDuration <= 0)
        {
            ChangeState(new EnemyStubRoam());
        }

        idleDuration -= Time.deltaTime;
    }
}
