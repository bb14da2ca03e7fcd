/*
 * Runs one charge of the evil goat in a direction chosen by the idle or roam state. Enter starts a
 * coroutine that faces the goat, waits on SpotPlayer, sets it moving at chargeSpeed, then checks
 * the tile ahead every frame until Headbutt finds one that isn't floor or bridge and stops the
 * goat. It then lets the headbutt clip play out, shaking the camera once movement has ended, and
 * returns to idle. Update only paces footstep sounds, which stop once isHeadButting is set.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;

public class EvilGoatCharge : EnemyState<EvilGoat>
{
    private Point chargeDirection;

    private bool isHeadButting, itHeadButtedBomb;
    /// <summary>
    /// Time spent in the headbutt clip; it starts at zero for each new instance, and every
    /// ChangeState call shown builds a fresh state.
    /// </summary>
    private float currentAnimationTime;

    private float currentTimeToFootstep;

    public EvilGoatCharge(Point direction)
    {
        chargeDirection = direction;
    }

    public override void Enter()
    {
        Context.StartCoroutine(Charge());

        isHeadButting = false;
        itHeadButtedBomb = false;
    }

    public override void Update()
    {
        currentTimeToFootstep += Time.deltaTime;

        // Footsteps play once per footstepSoundFrequency seconds of charging; at 0.3, for example,
        // a step sound fires about every 0.3 s until the headbutt starts.
        if (!isHeadButting && currentTimeToFootstep >= Context.footstepSoundFrequency)
        {
            AudioManager.Instance.Play(AudioTrigger.EVILGOAT_STEPS);
            currentTimeToFootstep = 0.0f;
        }
    }

    public override void Exit()
    {
        // Stops every coroutine on the goat, including Charge, so leaving this state early cancels
        // the rest of the charge sequence.
        Context.StopAllCoroutines();
    }

    private IEnumerator Charge()
    {
        bool has_hit = false;
        Context.ChangeAnimationState("Idle", chargeDirection);
        // No movement starts until SpotPlayer has finished.
        yield return Context.StartCoroutine(SpotPlayer());

        AudioManager.Instance.Play(AudioTrigger.EVILGOAT_CHARGE, Context.transform.position);

        Charge(chargeDirection);
        // Polls the tile in front of the goat once per frame; the loop ends only when Headbutt
        // meets a tile type other than floor, bridge or floor bridge.
        while (!isHeadButting)
        {
            Headbutt(Context.Tile + Context.MovementDirection);
            yield return 0;
        }
        
        // Compares against the length of whatever clip the animator is playing, which after
        // Headbutt is the headbutt clip.
        while (currentAnimationTime < Context.animator.CurrentAnimationClip.length)
        {
            currentAnimationTime = currentAnimationTime + Time.deltaTime;
            // has_hit limits the shake to one, on the first frame where movement has stopped.
            if (Context.Movement == Enemy.MovementType.None && !has_hit)
            {
                Context.cameraShake.Shake(0.1f);
                has_hit = true;
            }            
            yield return 0;
        }

        if (itHeadButtedBomb)
        {
            Context.ChangeAnimationState("Idle", Context.MovementDirection);
            yield return new WaitForSeconds(2.0f);
        }

        ChangeState(new EvilGoatIdle());
    }

    private void Charge(Point chargeDirection)
    {
        // Movement itself runs on the context; this method only issues it and picks the animation.
        Context.MoveInDirection(chargeDirection, Context.chargeSpeed);

        if (!isHeadButting)
        {
            Context.ChangeAnimationState("Charge", Context.MovementDirection);
        }
    }

    private void Headbutt(Point tile)
    {
        TileType tile_type = Context.GetTileType(tile, true);

        // Floor, bridge and floor-bridge tiles let the charge go on; every other tile type counts
        // as an obstacle that ends it.
        switch (tile_type)
        {
            case TileType.FLOOR:
            case TileType.BRIDGE:
            case TileType.FLOOR_BRIDGE:
                break;
            default:
                isHeadButting = true;
                Context.StopMovement();

                AudioManager.Instance.Play(AudioTrigger.EVILGOAT_HIT_WALL);

                Context.ChangeAnimationState("Headbutt", Context.MovementDirection);
                break;
        }
    }
}
