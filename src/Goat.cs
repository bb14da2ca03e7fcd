/*
 * Sets up the plain goat enemy, which ignores bullets and starts idle or roaming at random.
 * OverrideMovement lets other code take over the goat: it stores a start tile, an end tile and a
 * speed in the override fields and forces the GoatOverrideMovement state, which reads them.
 */
using UnityEngine;
using Utility.Audio;

[RequireComponent(typeof(GoatStateContext))]
public class Goat : Enemy
{
    [Header("Enemy Specific Settings")]
    public float chargeSpeed;
    public float footstepSoundFrequency;

    private GoatStateContext stateContext;

    [HideInInspector]
    public Point overrideMovementStart;
    [HideInInspector]
    public Point overrideMovementEnd;
    [HideInInspector]
    public float overrideMovementSpeed;

    public float DashSpeed { get { return chargeSpeed; } }
    protected override void Start()
    {
        base.Start();

        stateContext = GetComponent<GoatStateContext>();
        
        // With a float range, each first state has about an even chance.
        if (Random.Range(0.00f, 100.00f) > 50)
        {
            stateContext.SetInitialState(new GoatIdle());
        }
        else
        {
            stateContext.SetInitialState(new GoatRoam());
        }
    }

    protected override void OnBulletHit(System.Collections.Generic.List<GameObject> message_data)
    {
        // No tiene vidita :(
    }

    public void OverrideMovement(Point start_position, Point end_position, float speed)
    {
        base.Start();

        stateContext = GetComponent<GoatStateContext>();

        // The fields are set before ForceState because the new state's coroutine reads them as
        // soon as it starts.
        overrideMovementStart = start_position;
        overrideMovementEnd = end_position;
        overrideMovementSpeed = speed;

        stateContext.ForceState(new GoatOverrideMovement());
    }
}
