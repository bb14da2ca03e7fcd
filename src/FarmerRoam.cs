/*
 * Moves the farmer tile by tile on random walks. Between steps it starts following when the
 * player's tile is reachable and within viewRange, keeps roaming while tilesToWalk remains, and
 * otherwise idles; Exit resets the animation orientation.
 */
using UnityEngine;

public class FarmerRoam : EnemyState<Farmer>
{
    public override void Enter()
    {
        Context.ResetTilesToWalk();

        if (!Context.RoamRandomly("Walk"))
        {
            ChangeState(new FarmerIdle());
        }
    }

    public override void Update()
    {
        Vector2 tile = new Vector2(Context.Tile.x, Context.Tile.y);
        Vector2 player = new Vector2(Context.Player.Tile.x, Context.Player.Tile.y);

        // All decisions wait until the current move has ended, so the farmer never turns to follow
        // partway through a step.
        if (Context.Movement == Enemy.MovementType.None)
        {
            // Distance is straight-line in tile units, as in FarmerIdle.
            if (Context.CanMoveToTile(LevelManager.Instance.Player.Tile) && Vector2.Distance(tile, player) <= Context.viewRange)
            {
                ChangeState(new FarmerFollow());
            }
            else
            {
                if (Context.tilesToWalk > 0)
                {
                    if (!Context.RoamRandomly("Walk"))
                    {
                        ChangeState(new FarmerIdle());
                    }
                }
                else
                {
                    ChangeState(new FarmerIdle());
                }
            }
        }
    }

    public override void Exit()
    {
        Context.ResetAnimationOrientation();
    }
}
