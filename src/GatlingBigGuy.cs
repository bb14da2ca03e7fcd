/*
 * Sets up the shooting big guy: it caches its state context and starts idle or roaming at random,
 * while fireSpeed and roundsPerShot shape each burst in the shoot state.
 */
using UnityEngine;

[RequireComponent(typeof(GatlingBigGuyStateContext))]
public class GatlingBigGuy : ShootingEnemy
{
    private GatlingBigGuyStateContext stateContext;

    [Header("Enemy Specific Settings")]
    public float fireSpeed;
    public int roundsPerShot;

    protected override void Start()
    {
        base.Start();
        stateContext = GetComponent<GatlingBigGuyStateContext>();

        // 49 chances in 100 start idle, since only integer values 51 to 99 pass.
        if (Random.Range(0, 100) > 50)
        {
            stateContext.SetInitialState(new GatlingBigGuyIdle());
        }
        else
        {
            stateContext.SetInitialState(new GatlingBigGuyRoam());
        }
    }
}
