/*
 * Enemy whose behaviour runs through the WolfIdle, WolfRoam, WolfInvestigate and WolfDash states.
 * These are held in a required WolfStateContext, starting in WolfIdle. Its own code adds jumping
 * over a single destructible or bomb tile: TryJumping checks the two tiles ahead and runs Jump as
 * a coroutine. While isJumping is true, the states pause their logic until the wolf lands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(WolfStateContext))]
public class Wolf : Enemy {
    [Header("Enemy Specific Settings")]

    private WolfStateContext stateContext;
    [HideInInspector] public Point investigateTile;
    [HideInInspector] public bool isJumping;
    public float dashSpeed;
    public float jumpSpeed;

    /// <summary>
    /// Path used while investigating; WolfInvestigate fills it, and Jump resumes it after a jump
    /// made while investigating.
    /// </summary>
    [HideInInspector] public List<Point> pathToInvestigate;

    protected override void Start() {
        base.Start();
        isJumping = false;
        stateContext = GetComponent<WolfStateContext>();
        stateContext.SetInitialState(new WolfIdle());
    }

    /// <summary>
    /// Empty override, so bullet hits get no reaction from the wolf.
    /// </summary>
    protected override void OnBulletHit(List<GameObject> message_data) {
    }

    public bool TryJumping(bool is_investigating) {
        return TryJumping(is_investigating, MovementDirection);
    }

    /// <summary>
    /// Jumps only over a DESTRUCTIBLE or BOMB tile and only onto FLOOR, BRIDGE or FLOOR_BRIDGE.
    /// Example: at (3,4) facing (1,0), tile (4,4) must be destructible or a bomb and (5,4)
    /// floor-like; the wolf then lands at (5,4).
    /// </summary>
    public bool TryJumping(bool is_investigating, Point direction) {
        bool can_jump = false;
        TileType next_tile = GetTileType(Tile + direction);
        TileType jump_tile = GetTileType(Tile + direction*2);

        switch (next_tile) {
            case TileType.DESTRUCTIBLE:
            case TileType.BOMB:
                switch (jump_tile) {
                    case TileType.FLOOR:
                    case TileType.BRIDGE:
                    case TileType.FLOOR_BRIDGE:
                        can_jump = true;
                        break;
                }
                break;
        }

        if (can_jump) {
            isJumping = true;
            StartCoroutine(Jump(Tile + direction * 2, is_investigating));
            return true;
        }
        return false;
    }

    private IEnumerator Jump(Point target, bool is_investigating) {
        Vector3 start_position = new Vector3(Tile.x, 0, Tile.y);
        Vector3 target_position = new Vector3(target.x, 0, target.y);
        // Duration is distance over jumpSpeed: two tiles at jumpSpeed 4 take 0.5 seconds.
        float duration = Vector3.Distance(start_position, target_position) / jumpSpeed;
        float time = 0;

        ChangeAnimationState("Jump", GetTileDirectionOnSameLane(target));

        // Vector3.Lerp clamps its factor at 1, so once time reaches duration the position sits on
        // the target and the loop ends.
        while (Vector3.Distance(transform.position, target_position) > 0.1f) {
            yield return 0;
            time += Time.deltaTime;
            transform.position = Vector3.Lerp(start_position, target_position, time / duration);
        }

        // When investigating, Tile is put back at the head of the path and walking resumes along
        // it.
        if (is_investigating) {
            pathToInvestigate.Insert(0, Tile);
            MoveOnPath(pathToInvestigate, speed, "Walk");
        }

        isJumping = false;
    }
}
