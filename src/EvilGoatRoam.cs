/*
 * Walks the evil goat randomly across tiles while it watches the way it faces for the player or a
 * bomb. A sighting leads to a charge in the player's lane direction; otherwise, each time a step
 * ends, it keeps roaming while tilesToWalk is above zero or falls back to idle. Exit stops the
 * goat's coroutines and resets its animation orientation.
 */
using UnityEngine;

public class EvilGoatRoam : EnemyState<EvilGoat>
{
    private float currentTimeToFootstep;

    private Point chargeDirection;

    public override void Enter()
    {
        // Resets the walk budget before the first random step; if no step can be taken, the goat
        // idles at once.
        Context.ResetTilesToWalk();
        if (!Context.RoamRandomly("Walk"))
        {
            ChangeState(new EvilGoatIdle());
        }
    }

    public override void Update()
    {
        currentTimeToFootstep += Time.deltaTime;
        if (currentTimeToFootstep >= Context.footstepSoundFrequency)
        {
            currentTimeToFootstep = 0.0f;
        }

        // Unlike the idle check, this one passes the facing direction, so only a player ahead can
        // be spotted.
        if (Context.IsVisible(Context.Player.Tile, Context.MovementDirection, Context.viewRange) || SeesBomb())
        {
                // The charge direction always comes from the player's tile, even when a bomb was
                // the trigger; a zero result means no charge this frame.
                chargeDirection = Context.GetTileDirectionOnSameLane(Context.Player.Tile);
            if (chargeDirection != new Point(0, 0))
            {
                ChangeState(new EvilGoatCharge(chargeDirection));
            }
        }
        else
        {
            // New steps are chosen only between moves, once movement has ended.
            if (Context.Movement == Enemy.MovementType.None)
            {
                if (Context.tilesToWalk > 0)
                {
                    if (!Context.RoamRandomly("Walk"))
                    {
                        ChangeState(new EvilGoatIdle());
                    }
                }
                else
                {
                    ChangeState(new EvilGoatIdle());
                }
            }
        }
    }

    public override void Exit()
    {
        Context.StopAllCoroutines();
        Context.ResetAnimationOrientation();
    }

    private bool SeesBomb()
    {
        foreach (Bomb bomb in Bomb.BombTable)
        {
            // The offset from goat to bomb is normalized before it is compared with the facing
            // direction, so only bombs lying that way count, and they must also be visible within
            // viewRange.
            Point direction = bomb.Tile - Context.Tile;
            direction.Normalize();
            if (Context.MovementDirection == direction &&
                Context.IsVisible(bomb.Tile, Context.MovementDirection, Context.viewRange))
            {
                return true;
            }
        }

        return false;
    }
}
