/*
 * Idle state for FirePatch that plays the Idle animation on entry and otherwise does nothing.
 */
using UnityEngine;

public class FirePatchIdle : EnemyState<FirePatch>
{
    public FirePatchIdle()
    {
    }

    public override void Enter()
    {
        Context.ChangeAnimationState("Idle");
    }

    public override void Update()
    {
        
    }

    public override void Exit()
    {
    }
}
