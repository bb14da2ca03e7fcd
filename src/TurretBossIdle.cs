using UnityEngine;

public class TurretBossIdle : EnemyState<TurretBoss>
{
    public override void Enter()
    {
        Context.ChangeAnimationState("Idle");
    }

    public override void Update()
    {
        // Once every pillar has been burnt the boss falls.
        if (Context.basePartsCounter <= 0)
        {
            ChangeState(new EnemyDeath<TurretBoss>());
        }
    }

    public override void Exit()
    {
    }
}
