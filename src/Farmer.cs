/*
 * Sets up the farmer enemy: on start it caches its state context and begins in the roam state, and
 * bullet hits have no effect on it.
 */
using UnityEngine;

[RequireComponent(typeof(FarmerStateContext))]
public class Farmer : Enemy
{
    private FarmerStateContext stateContext;

    protected override void Start()
    {
        base.Start();

        stateContext = GetComponent<FarmerStateContext>();
        stateContext.SetInitialState(new FarmerRoam());
    }

    protected override void OnBulletHit(System.Collections.Generic.List<GameObject> message_data)
    {
    }
}
