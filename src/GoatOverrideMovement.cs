/*
 * Moves the goat in a straight line from the override start to the override end at the override
 * speed, with its particles running and the charge clip facing down, then returns it to idle.
 */
using UnityEngine;
using System.Collections;

public class GoatOverrideMovement : State<Goat>
{
    public override void Enter()
    {
        Context.gameObject.GetComponentInChildren<ParticleSystem>().Play();
        Context.ChangeAnimationState("Charge", new Point(0,-1));

        Context.StartCoroutine(MoveGoat());
    }

    public override void Update()
    {

    }

    public override void Exit()
    {

    }

    private IEnumerator MoveGoat()
    {
        // Tile y maps to world z, with height zero.
        Vector3 start_position = new Vector3(Context.overrideMovementStart.x, 0.0f, Context.overrideMovementStart.y);
        Vector3 target_position = new Vector3(Context.overrideMovementEnd.x, 0.0f, Context.overrideMovementEnd.y);
        // A start of (0,0), an end of (3,4) and a speed of 2, for example, give a distance of 5
        // and a duration of 2.5 seconds.
        float duration = Vector3.Distance(start_position, target_position) / Context.overrideMovementSpeed;
        float time = 0.0f;

        while (Vector3.Distance(Context.transform.position, target_position) > 0.0f) 
        {
            yield return 0;
            time += Time.deltaTime;
            // Lerp clamps the fraction at 1, so the goat lands exactly on the target and the loop
            // then ends.
            Context.transform.position = Vector3.Lerp(start_position, target_position, time / duration);
        }

        Context.gameObject.GetComponentInChildren<ParticleSystem>().Stop();
        ChangeState(new GoatIdle());
    }
}
