/*
 * Holds the farmer idle for one play of its idle clip, then sends it roaming; it switches to
 * following sooner if the player is within viewRange and reachable.
 */
using UnityEngine;

public class FarmerIdle : EnemyState<Farmer>
{
    private float duration;

    public override void Enter()
    {
        Context.ChangeAnimationState("Idle");
        duration = 0.0f;
    }

    public override void Update()
    {
        duration += Time.deltaTime;
        
        // Tile coordinates become vectors so straight-line distance can be measured; tiles (2,3)
        // and (5,7), for example, are 5 apart.
        Vector2 tile = new Vector2(Context.Tile.x, Context.Tile.y);
        Vector2 player = new Vector2(Context.Player.Tile.x, Context.Player.Tile.y);

        if (Vector2.Distance(tile, player) <= Context.viewRange && Context.CanMoveToTile(LevelManager.Instance.Player.Tile))
        {
            ChangeState(new FarmerFollow());
        }
        if (duration >= Context.animator.CurrentAnimationClip.length)
        {
            ChangeState(new FarmerRoam());
        }
    }

    public override void Exit()
    {
    }
}
