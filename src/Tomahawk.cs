/*
 * Flying tomahawk on the tile grid. On Start it registers at tile on the main grid, picks a
 * horizontal or vertical spin clip from direction, and moves toward TargetTile along an arc. The
 * arc's height is a sine of the remaining horizontal distance, peaking at 3. On arrival it plays
 * its landing clip, unless it ends on water whose opposite neighbours match on both axes; then it
 * splashes and destroys itself.
 */
using UnityEngine;
using System.Collections;
using Utility.Audio;

public class Tomahawk : TileGridBehaviour
{
	public float speed;
    public int damagePerHit;
	private Vector3 startPosition;
	private Vector3 targetPosition;
	private float time;
	public Point direction;
    [HideInInspector]
    public Point tile;
    public GameObject splash;
    public Point TargetTile { get; set; }

    protected override void Start()
    {
        Initialize(LevelManager.Instance.CurrentRoom.MainGrid, tile);
        AnimateTomahawk("Tomahawk");  
		StartCoroutine(MoveToPosition(new Vector3(TargetTile.x, 0f, TargetTile.y)));
    }

    private void AnimateTomahawk(string animation_name)
    {
        SimpleAnimatorController animator_controller = gameObject.GetComponentInChildren<SimpleAnimatorController>();

        // An x of -1 or 1 uses the horizontal clip, and any other x the vertical clip. The speed
        // sign follows the direction component, so (0, -1) plays the vertical clip at speed -1.
        switch (direction.x)
        {
            case -1:
            case 1:
                animator_controller.Play(animation_name + "Horizontal", 0, float.NegativeInfinity);
                animator_controller.Speed = Mathf.Sign(direction.x);
                break;
            default:
                animator_controller.Play(animation_name + "Vertical", 0, float.NegativeInfinity);
                animator_controller.Speed = Mathf.Sign(direction.y);
                break;
        }
    }

	private IEnumerator MoveToPosition(Vector3 target_position)
	{
		Vector3 initial_position = transform.position;
		targetPosition = target_position;
		startPosition = transform.position;
		time = 0;
        float height = 3f;

        Vector2 current_h_position = new Vector2(startPosition.x, startPosition.z);
        Vector2 target_h_position = new Vector2(targetPosition.x, targetPosition.z);

        float current_distance = Vector2.Distance(current_h_position, target_h_position);

        // Fixed for the whole flight and used as the denominator of the height curve.
        float total_h_distance = Vector2.Distance(current_h_position, target_h_position);
        
		// The loop ends when the full 3D distance, height included, is within 0.01.
		while(current_distance > .01f)
		{
            float current_h_distance = Vector2.Distance(current_h_position, target_h_position);
			current_distance = Vector3.Distance(transform.position, targetPosition);
            current_h_position = new Vector2(transform.position.x, transform.position.z);
            yield return 0;
            time += Time.deltaTime;
            // Slerp clamps t to 1, so the base path reaches the target once speed * time is 1;
            // with speed 2 that is after half a second.
            transform.position = Vector3.Slerp(initial_position, targetPosition, speed * time);
            Vector3 temp_position = transform.position;
            // Height is sin(pi * remaining / total) * 3. It is 0 at both ends and 3 at the
            // midpoint; with a quarter of the distance left it is about 2.12.
            temp_position.y = Mathf.Sin(Mathf.PI * (current_h_distance/total_h_distance)) * height;
            transform.position = temp_position;
		}
		// The tile is updated only once the flight is over.
		Tile = new Point(targetPosition);

        // The target coordinates are truncated to ints to index the floor grid.
        if (LevelManager.Instance.CurrentRoom.FloorGrid.GetTileType((int)target_h_position.x, (int)target_h_position.y) == TileType.FLOOR_TILE_WATER)
        {
            // A radius-1 neighbourhood gives a 3x3 array with the target at [1,1]. The code
            // compares the pairs above and below, and left and right.
            TileType[,] neighborhood = LevelManager.Instance.CurrentRoom.FloorGrid.GetTileNeighborhood((int)target_h_position.x, (int)target_h_position.y, 1);
            bool has_vertical_transition = neighborhood[1,2] != neighborhood[1, 0];
            bool has_horizontal_transition = neighborhood[0, 1] != neighborhood[2, 1];
            if (has_horizontal_transition || has_vertical_transition)
            {
                Land();
            }
            else
            {
                Splash();
            }
        }
        else
        {
            Land();
        }
        yield return 0;
	}

    private void Splash()
    {
        Instantiate(splash, transform.position, Quaternion.identity);
        gameObject.GetComponentInChildren<SpriteRenderer>().enabled = false;
        // The sprite is hidden first because Destroy takes effect later in the frame. The splash
        // sound still plays after this call.
        Destroy(gameObject);
        Utility.Audio.AudioManager.Instance.Play(AudioTrigger.MOLOTOV_WATER);
    }

    private void Land()
    {
        AnimateTomahawk("TomahawkLand");   
    }
}
