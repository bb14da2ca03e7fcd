/*
 * Runs one charge of the goat in a given direction. A coroutine faces the goat, plays the spotting
 * sound, waits on SpotPlayer, sets the goat moving at chargeSpeed with the charge clip, then waits
 * until the tile ahead is no longer floor or bridge. It then plays the hit sound and the headbutt
 * clip, shaking the camera once after movement has ended, and returns to idle. Update paces
 * footstep sounds only while the goat moves.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;

public class GoatCharge : EnemyState<Goat>
{
    private Point chargeDirection;

    private float currentAnimationTime;

    private float currentTimeToFootstep;

    public GoatCharge(Point direction)
    {
        chargeDirection = direction;
    }

    public override void Enter()
    {
        Context.StartCoroutine(Charge());
    }

    public override void Update()
    {
        // Returning early also keeps the footstep timer from building up while the goat stands
        // still.
        if (Context.Movement == Enemy.MovementType.None)
        {
            return;
        }

        currentTimeToFootstep += Time.deltaTime;
        if (currentTimeToFootstep >= Context.footstepSoundFrequency)
        {
            AudioManager.Instance.Play(AudioTrigger.GOAT_STEPS);
            currentTimeToFootstep = 0.0f;
        }
    }

    public override void Exit()
    {
        // Cancels every coroutine on the goat, so a state change from outside halts the charge
        // sequence.
        Context.StopAllCoroutines();
    }

    private IEnumerator Charge()
    {
        bool it_has_not_hit = true;
        Context.ChangeAnimationState("Idle", chargeDirection);

        AudioManager.Instance.Play(AudioTrigger.GOAT_SPOT_PLAYER);
        yield return Context.StartCoroutine(SpotPlayer());

        AudioManager.Instance.Play(AudioTrigger.GOAT_CHARGE, Context.transform.position);

        Context.MoveInDirection(chargeDirection, Context.chargeSpeed, "Charge");

        // Yielding the nested enumerator pauses the charge here, checking once per frame, until an
        // obstacle lies ahead.
        yield return WaitForHeadButt();
        AudioManager.Instance.Play(AudioTrigger.GOAT_HIT_WALL);
        Context.ChangeAnimationState("Headbutt", Context.MovementDirection);
        float time = 0.0f;
        // Runs for the length of the clip now playing, counted in frame times.
        while (time < Context.animator.CurrentAnimationClip.length)
        {
            time += Time.deltaTime;
            if (it_has_not_hit && Context.Movement == Enemy.MovementType.None)
            {
                Context.cameraShake.Shake(0.1f);
                it_has_not_hit = false;
            }

            yield return 0;
        }
        ChangeState(new GoatIdle());
    }

    private IEnumerator WaitForHeadButt()
    {
        bool wait_for_head_butt = true;
        while (wait_for_head_butt == true)
        {
            // Floor, bridge and floor-bridge tiles keep the wait going one more frame; any other
            // type ends it.
            switch (Context.GetTileType(Context.Tile + Context.MovementDirection, true))
            {
                case TileType.FLOOR:
                case TileType.BRIDGE:
                case TileType.FLOOR_BRIDGE:
                    yield return null;
                    break;
                default:
                    wait_for_head_butt = false;
                    break;
            }
        }   
    }
}
