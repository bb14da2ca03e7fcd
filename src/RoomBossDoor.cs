/*
 * Turns a boss door tile to face the right way from the walls around it and, once the room is
 * cleared, plays its opening animation and marks the tile DOOR_OPEN. Initialize subscribes
 * OnRoomCleared to the level's RoomClearedEvent unless the tile is already open. Start also opens
 * the door at once when the current room is not Explored and has no enemies. With a camera
 * assigned, the opening becomes a cutscene: player input and bomb fuses are paused, the door
 * camera and billboard target take over, and both are restored afterwards.
 */
using UnityEngine;

public class RoomBossDoor : TileGridBehaviour {
    /// <summary>
    /// Optional cutscene camera; it is switched off in Start and only enabled while OpenDoorRoutine
    /// runs.
    /// </summary>
    public new UnityEngine.Camera camera;


    private SimpleAnimatorController animatorController;

    protected override void Start() {
        base.Start();

        // Radius 1 around the door tile; only entries [0,1] and [0,0] are read. Walls at both give
        // BOTTOM, a wall only at [0,1] gives TOP, a wall only at [0,0] gives LEFT, and no wall at
        // either gives RIGHT.
        TileType[,] neighborhood = TileGrid.GetTileNeighborhood(Tile.x, Tile.y, 1);
        if (camera != null) {
            camera.enabled = false;
        }

        if (neighborhood[0, 1] == TileType.WALL) {
            if (neighborhood[0, 0] == TileType.WALL) {
                SetLocation(Location.BOTTOM);
            } else {
                SetLocation(Location.TOP);
            }

        } else if (neighborhood[0, 0] == TileType.WALL)
            SetLocation(Location.LEFT);
        else
            SetLocation(Location.RIGHT);

        // Opens straight away instead of waiting for RoomClearedEvent.
        if (LevelManager.Instance.CurrentRoom.State != RoomState.Explored && LevelManager.Instance.CurrentRoom.EnemyCount == 0)
            OnRoomCleared();
    }

    public override void Initialize(TileGrid tile_grid, Point tile) {
        base.Initialize(tile_grid, tile);

        animatorController = GetComponent<SimpleAnimatorController>();

        // DOOR_CLOSED and every other tile type share the default branch, so they all wait for the
        // room-cleared event.
        switch (GetTileType()) {
            case TileType.DOOR_OPEN:
                animatorController.Play("boss_door_opened");
                break;
            case TileType.DOOR_CLOSED:
            default:
                LevelManager.Instance.RoomClearedEvent.AddListener(OnRoomCleared);
                break;
        }
    }

    /// <summary>
    /// Adds yaw to the current rotation (RIGHT +90, BOTTOM +180, LEFT +270) and zeroes the x and z
    /// angles; TOP leaves the rotation untouched.
    /// </summary>
    private void SetLocation(Location location) {
        switch (location) {
            case Location.RIGHT:
                transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y + 90, 0);
                break;
            case Location.BOTTOM:
                transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y + 180, 0);
                break;
            case Location.LEFT:
                transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y + 270, 0);
                break;
        }
    }

    private void OnRoomCleared() {
        StartCoroutine(OpenDoorRoutine());
    }

    private System.Collections.IEnumerator OpenDoorRoutine() {
        if (camera != null) {
            Player player = LevelManager.Instance.Player;
            player.DisableMovement(Player.InputFlags.All);

            // Only live bombs are interrupted, while the resume loop afterwards calls Resume on
            // every bomb in the table.
            foreach (Bomb bomb in Bomb.BombTable) {
                if (!bomb.ItIsDisposed) {
                    bomb.fuse.Interrupt();
                }
            }

            Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.BOSS_DOOR_OPEN);

            camera.enabled = true;
            // Saved so the billboards can look at the door camera during the cutscene and then be
            // restored.
            var original_look_at_target = CameraBillboard.LookAtTarget;
            CameraBillboard.SetLookAtTarget(camera.transform);

            yield return new WaitForSeconds(1.5f);
            animatorController.Play("boss_door_open");
            // The tile stays closed until the whole clip has played.
            yield return new WaitForSeconds(animatorController.CurrentAnimationClip.length);
            SetTileTypeUnsafe(TileType.DOOR_OPEN);
            yield return new WaitForSeconds(1.5f);

            camera.enabled = false;
            player.ReactivateMovement(Player.InputFlags.All);

            foreach (Bomb bomb in Bomb.BombTable) {
                bomb.fuse.Resume();
            }

            CameraBillboard.SetLookAtTarget(original_look_at_target);
        } else {
            // Without a camera there is no cutscene: the animation plays and the tile opens while
            // the player keeps control.
            animatorController.Play("boss_door_open");
            yield return new WaitForSeconds(animatorController.CurrentAnimationClip.length);
            SetTileTypeUnsafe(TileType.DOOR_OPEN);
        }
    }
}
