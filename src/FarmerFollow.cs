/*
 * Makes the farmer chase the player at doubled walk and animation speed. Enter starts a coroutine
 * that stops the farmer, waits on SpotPlayer and tries a path to the player's tile; success turns
 * on following and failure sends it back to roaming. While following, Update retargets the player
 * each frame the player stays visible and drops to idle once the player is out of sight and the
 * farmer has stopped.
 */
using UnityEngine;
using System.Collections;

public class FarmerFollow : EnemyState<Farmer>
{
    private int tilesToWalk;
    private bool _isFollowing;
    private float speedMultiplier = 2f;

    public override void Enter()
    {
        _isFollowing = false;
        // Enter multiplies and Exit divides by the same factor, so the two must stay paired; a
        // speed of 3, for example, becomes 6 here and 3 again on exit.
        Context.speed *= speedMultiplier;
        Context.gameObject.GetComponent<Animator>().speed *= speedMultiplier;

        if (tilesToWalk == 0)
        {
            tilesToWalk = Random.Range(Context.minTilesToWalk, Context.maxTilesToWalk);
        }

        Context.StartCoroutine(StartFollowing());
    }

    public override void Exit()
    {
        Context.speed /= speedMultiplier;
        Context.gameObject.GetComponent<Animator>().speed /= speedMultiplier;
    }

    public override void Update()
    {
        if (_isFollowing)
        {
            // int.MaxValue takes distance out of the visibility check.
            if (Context.IsVisible(Context.Player.Tile, int.MaxValue))
            {
                Context.MoveToTile(LevelManager.Instance.Player.Tile, Context.speed, "Walk");
            }
            else if (Context.Movement == Enemy.MovementType.None)
            {
                ChangeState(new FarmerIdle());
            }
        }
    }

    private IEnumerator StartFollowing()
    {
        Context.ChangeAnimationState("Idle");
        Context.StopMovement();
        yield return Context.StartCoroutine(SpotPlayer());
        if (Context.MoveToTile(LevelManager.Instance.Player.Tile, Context.speed, "Walk"))
        {
            _isFollowing = true;
        }
        else
        {
            ChangeState(new FarmerRoam());
        }
    }
}
