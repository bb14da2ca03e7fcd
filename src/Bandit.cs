/*
 * Bandit enemy that picks its first behaviour state at random when it starts, using the
 * BanditStateContext that it requires on the same object.
 */
using UnityEngine;

[RequireComponent( typeof( BanditStateContext ) )]
public class Bandit : ShootingEnemy
{
    private BanditStateContext stateContext;


    protected override void Start()
    {
        base.Start();

        this.stateContext = this.GetComponent<BanditStateContext>();

        // Random.Range(0, 100) returns 0 to 99, so 51 to 99 (49 in 100) starts Idle and the rest
        // start Roam.
        if( Random.Range( 0, 100 ) > 50 )
        {
            this.stateContext.SetInitialState( new BanditIdle() );
        }
        else
        {
            this.stateContext.SetInitialState( new BanditRoam() );
        }
    }
}
