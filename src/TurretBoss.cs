using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A boss that stands on pillars. Each flame that reaches a pillar lowers basePartsCounter, and
/// the boss falls once no part is left.
/// </summary>
[RequireComponent(typeof(TurretBossStateContext))]
public class TurretBoss : Enemy
{
    [HideInInspector]
    public int basePartsCounter;

    private TurretBossStateContext stateContext;

    protected override void Start()
    {
        base.Start();

        this.itIsBoss = true;
        // One part per pillar under the boss.
        this.basePartsCounter = GetComponentsInChildren<TurretBossPillar>().Length;

        stateContext = GetComponent<TurretBossStateContext>();
        stateContext.SetInitialState(new TurretBossIdle());
    }

    protected override void OnBulletHit(List<GameObject> message_data)
    {
    }
}
