/*
 * Roam state for EnemyStub that does nothing until exit, when it resets animation orientation.
 */
using UnityEngine;

public class EnemyStubRoam : EnemyState<EnemyStub>
{
    public EnemyStubRoam()
    {
    }

    public override void Enter()
    {
    }

    public override void Update()
    {
    }

    public override void Exit()
    {
        Context.ResetAnimationOrientation();
    }
}
