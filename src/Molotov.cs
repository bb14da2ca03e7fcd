/*
 * Flies in an arc from its spawn point to TargetTile, then either explodes there or, in open
 * water, splashes out without detonating. Start picks a throw animation from direction and starts
 * MoveToPosition, which moves the object each frame and, on landing, sets Tile so that Detonate
 * spreads from the landing cell.
 */
using System.Collections;
using UnityEngine;
using Utility.Audio;

[RequireComponent(typeof(AudioSource))]
public class Molotov : Explosive {
    public float speed;

    public GameObject splash;

    private Vector3 startPosition;
    private Vector3 targetPosition;
    private float time;

    public Point TargetTile { get; set; }

    public Point direction;

    private CameraShake camShake;

    public int damagePerHit = 2;
   
    protected override void Start() {
        base.Start();
        camShake = GameObject.FindObjectOfType<CameraShake>();

        this.AnimateMolotov();

        StartCoroutine(MoveToPosition(new Vector3(TargetTile.x, 0, TargetTile.y)));
	}

    /// <summary>
    /// Only the four unit vectors set an animator flag; any other direction leaves all of them
    /// unset.
    /// </summary>
    void AnimateMolotov()
    {
        Animator animator = gameObject.GetComponentInChildren<Animator>();

        if (direction == new Point(1, 0))
        {
            animator.SetBool("RotateRight", true);
        }
        else
        if (direction == new Point(-1, 0))
        {
            animator.SetBool("RotateLeft", true);
        }
        else
        if (direction == new Point(0, 1))
        {
            animator.SetBool("RotateBack", true);
        }
        else
        if (direction == new Point(0, -1))
        {
            animator.SetBool("RotateFront", true);
        }
    }

    /// <summary>
    /// Horizontal motion follows Vector3.Slerp at speed * time, and the height is sin(pi * d) * 3,
    /// where d is the share of horizontal distance still left, so it peaks at 3 halfway (d = 0.5)
    /// and is 0 at both ends; the loop stops within 0.01 of the target.
    /// </summary>
    IEnumerator MoveToPosition(Vector3 target_position) {
        Vector3 initial_position = transform.position;
        targetPosition = target_position;
        startPosition = transform.position;

        time = 0;
        float height = 3.0f;

        Vector2 current_h_position = new Vector2(startPosition.x, startPosition.z);
        Vector2 target_h_position = new Vector2(targetPosition.x, targetPosition.z);

        float current_distance = Vector2.Distance(current_h_position, target_h_position);
        float total_h_distance = Vector2.Distance(current_h_position, target_h_position);
        while (current_distance > 0.01f) {
            float current_h_distance = Vector2.Distance(current_h_position, target_h_position);

            current_distance = Vector3.Distance(transform.position, targetPosition);
            current_h_position = new Vector2(transform.position.x, transform.position.z);

            yield return 0;
            time += Time.deltaTime;
            transform.position = Vector3.Slerp(initial_position, targetPosition, speed * time);

            Vector3 temp_position = transform.position;
            float normalize_pos = current_h_distance / total_h_distance;
            temp_position.y = Mathf.Sin(Mathf.PI * normalize_pos) * height;

            transform.position = temp_position;
        }

        this.Tile = new Point(targetPosition);
        // On a water floor cell the 3 x 3 neighbourhood around it is read. If the two opposite
        // neighbours along either axis differ, the cell is at the water's edge and explodes
        // without the tile event or floor mark; otherwise the bottle splashes.
        if (LevelManager.Instance.CurrentRoom.FloorGrid.GetTileType((int)target_h_position.x, (int)target_h_position.y) == TileType.FLOOR_TILE_WATER)
        {
            TileType[,] neighborhood = LevelManager.Instance.CurrentRoom.FloorGrid.GetTileNeighborhood((int)target_h_position.x, (int)target_h_position.y, 1);
            bool has_vertical_transition = (neighborhood[1, 2] != neighborhood[1, 0]);
            bool has_horizontal_transition = (neighborhood[0, 1] != neighborhood[2, 1]);
            if (has_horizontal_transition || has_vertical_transition)
            {
                this.Explode(true);
            }
            else
            {
                this.Splash();
            }
        }
        else
        {
            this.Explode();
        }

        yield return 0;
    }

    /// <summary>
    /// Detonate never runs on a splash, so the owner's available bomb is given back here through
    /// the stored player id.
    /// </summary>
    void Splash()
    {
        Instantiate(this.splash, transform.position, Quaternion.identity);
        GetComponentInChildren<SpriteRenderer>().enabled = false;
        Destroy(gameObject);
        AudioManager.Instance.Play(AudioTrigger.MOLOTOV_WATER);
        if (this.ItWasSpawnedByPlayer)
        {
            AdventureData.Instance.GetPlayerData(this.PlayerId).IncreaseValue(PropertyType.BOMB_AVAILABLE, 1);
        }
    }

    /// <summary>
    /// Guarded by HasDetonated; detonates with Power and 0.1 seconds between flame steps.
    /// </summary>
    void Explode(bool is_water_side_explosion = false)
    {
        if (this.HasDetonated)
        {
            return;
        }
        camShake.Shake(0.25f);
        GetComponentInChildren<SpriteRenderer>().enabled = false;
        AudioManager.Instance.Play(AudioTrigger.MOLOTOV_EXPLOSION);
        this.Detonate(this.Power, 0.1f, is_water_side_explosion);
    }
}
