/*
 * Keeps the big guy idle for a random span and switches to shooting as soon as the player is
 * visible within viewRange; a coroutine switches it to roaming once the span has passed.
 */
using UnityEngine;
using System.Collections;

public class GatlingBigGuyIdle : EnemyState<GatlingBigGuy>
{
    private float duration;

    public override void Enter()
    {
        Context.ChangeAnimationState("Idle");
        duration = Random.Range(Context.minIdleDuration, Context.maxIdleDuration);

        Context.StartCoroutine(Idle());
    }

    public override void Update()
    {
        if (Context.IsVisible(Context.Player.Tile, Context.viewRange))
        {
            ChangeState(new GatlingBigGuyShoot());
        }
    }

    public override void Exit()
    {

    }


    private IEnumerator Idle()
    {
        // The span is fixed in Enter, and the wait is counted from there.
        yield return new WaitForSeconds(duration);
        ChangeState(new GatlingBigGuyRoam());
    }
}
