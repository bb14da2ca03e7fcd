/*
 * Animates the passage between a room and a neighbour, closing it with wall pieces that slide in
 * row by row and opening it by sliding them back out. Initialize walks from the entry tile along
 * the passage and records five-tile rows for as long as the centre is flanked by walls. The first
 * centre past those rows becomes the trigger tile. CloseRoutine spawns walls on row 0, steps them
 * one row at a time to the last row and overrides that row's centre as WALL. OpenRoutine runs the
 * same steps in reverse, and onStateChange fires when either routine finishes. Secret entrances
 * start closed and open only when a bomb detonates on the trigger tile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Utility.Audio;

public class RoomEntrance : MonoBehaviour {
    public UnityEvent onStateChange;


	[System.NonSerialized]
	private Room room;
	private Location location;
	/// <summary>
	/// One entry per passage step, each holding five points ordered second_left, first_left,
	/// centre, first_right, second_right. Index 0 is the entry tile's row and later rows lie
	/// further along the passage.
	/// </summary>
	private List<Point[]> tileTable;
	/// <summary>
	/// Rows × 5 spawned instances for the moving wall. CloseRoutine creates it and OpenRoutine sets
	/// it back to null when it finishes.
	/// </summary>
	private GameObject[,] tileInstanceTable;
    private bool itIsSecret;


    public bool IsOpen      { get; private set; }

    /// <summary>
    /// The first centre tile past the recorded rows; a bomb detonating here reveals a secret
    /// entrance.
    /// </summary>
    private Point trigger;
    private UnityEvent onTriggerEnter;

    /// <summary>
    /// Created on first access, so listeners can be added without relying on Awake having run.
    /// </summary>
    public UnityEvent OnTriggerEnter {
        get
        {
            if (onTriggerEnter == null)
                onTriggerEnter = new UnityEvent();

            return onTriggerEnter;
        }
    }

    void Awake ()
	{
		// Replaces any event assigned in the inspector with a new empty one.
		onStateChange = new UnityEvent ();
	}

	void OnDestroy ()
	{
        // A secret entrance that was never revealed stops listening for tile events and turns the
        // centre of its last row back to PATH.
        if (itIsSecret) {
            LevelManager.Instance.TileEvent.RemoveListener(OnTileEvent);
            room.SetTileType(tileTable [tileTable.Count-1][2], TileType.PATH);
        }
    }

	public void Initialize (Room room, Room other_room, Point entry_tile, Location location)
	{
		this.room       = room;
		this.location   = location;
		itIsSecret      = other_room != null && other_room.ItIsSecretRoom;
		tileTable       = new List<Point[]> ();
		
		Point passage_direction, wall_direction;
		
		// wall_direction runs across the passage and passage_direction steps along it. An unknown
		// location returns before any rows are recorded or listeners added, and IsOpen stays
		// false.
		switch (location) {
		case Location.TOP:
            wall_direction      = new Point (1, 0);
			passage_direction   = new Point (0, -1);
            break;
		case Location.RIGHT:
            wall_direction      = new Point (0, 1);
            passage_direction   = new Point (-1, 0);
            break;
		case Location.BOTTOM:
            wall_direction      = new Point (1, 0);
            passage_direction   = new Point (0, 1);
            break;
		case Location.LEFT:
            wall_direction      = new Point (0, 1);
            passage_direction   = new Point (1, 0);
            break;
		default:
			return;
		}

        Point start         = entry_tile;
        Point first_left    = start - wall_direction;
        Point first_right   = start + wall_direction;
        Point second_left   = first_left - wall_direction;
        Point second_right  = first_right + wall_direction;

        TileType tile_type = room.GetTileType(start.x, start.y, true);
        // Example: location TOP with entry (5,0) gives wall_direction (1,0) and passage_direction
        // (0,-1). The first row is (3,0),(4,0),(5,0),(6,0),(7,0) and the next centre is (5,-1).
        // The walk stops as soon as either tile beside the centre is not WALL.
        while ((tile_type == TileType.ROOM_CONNECTION || tile_type == TileType.PATH) && GetTileType(room, first_left) == TileType.WALL && GetTileType(room, first_right) == TileType.WALL) {
            tileTable.Add(new Point[5] { second_left, first_left, start, first_right, second_right });

            start += passage_direction;
            first_left      = start - wall_direction;
            first_right     = start + wall_direction;
            second_left     = first_left - wall_direction;
            second_right    = first_right + wall_direction;
        }

        trigger = start;

        LevelManager.Instance.PlayerEvent.AddListener(OnPlayerEvent);

        // A secret entrance is closed instantly and waits for a detonation; any other entrance is
        // simply marked open with nothing spawned.
        if (itIsSecret) {
            Close(true);
            LevelManager.Instance.TileEvent.AddListener(OnTileEvent);
        } else
            IsOpen = true;
    }

    public void Open()
    {
        // A closed secret entrance ignores Open until OnTileEvent clears itIsSecret. IsOpen turns
        // true at once, while the tiles keep animating for several frames.
        if (!IsOpen && !itIsSecret)
        {
            AudioManager.Instance.Play(AudioTrigger.ROOM_OPEN);
            LevelManager.Instance.CameraShake.Shake(0.025f, 0.5f, 0);
            StartCoroutine(OpenRoutine());
            IsOpen = true;
        }
    }

    /// <summary>
    /// The last row's side slots (indices 1 and 3) hold main-wall pieces after closing, so they are
    /// swapped for inner-corner pieces before the walls slide back out. Spawned pieces start at a
    /// default point and are positioned as they move.
    /// </summary>
    private IEnumerator OpenRoutine ()
	{
        yield return new WaitForSeconds (0.1f);

		int step = tileTable.Count-1;

        ClearTileInstance(step, 1);
        ClearTileInstance(step, 3);

        WallTileset wall_tileset = room.Tileset.WallTileset;

        switch (location)
        {
            case Location.TOP:
                tileInstanceTable[step, 1]   = GetTileInstance(room, new Point (), wall_tileset, TileType.WALL, WallType.TOP_LEFT_INNER);
                tileInstanceTable[step, 3]   = GetTileInstance(room, new Point (), wall_tileset, TileType.WALL, WallType.TOP_RIGHT_INNER);
		        break;
            case Location.RIGHT:
                tileInstanceTable[step, 1]   = GetTileInstance (room, new Point (), wall_tileset, TileType.WALL, WallType.BOTTOM_RIGHT_INNER);
                tileInstanceTable[step, 3]   = GetTileInstance (room, new Point (), wall_tileset, TileType.WALL, WallType.TOP_RIGHT_INNER);
                break;
            case Location.BOTTOM:
                tileInstanceTable[step, 1]   = GetTileInstance (room, new Point (), wall_tileset, TileType.WALL, WallType.BOTTOM_RIGHT_INNER);
                tileInstanceTable[step, 3]   = GetTileInstance (room, new Point (), wall_tileset, TileType.WALL, WallType.BOTTOM_LEFT_INNER);
                break;
            case Location.LEFT:
                tileInstanceTable[step, 1]   = GetTileInstance (room, new Point (), wall_tileset, TileType.WALL, WallType.BOTTOM_LEFT_INNER);
                tileInstanceTable[step, 3]   = GetTileInstance (room, new Point (), wall_tileset, TileType.WALL, WallType.TOP_LEFT_INNER);
                break;
            default:
                yield break;
        }

        // Lifts the WALL override that CloseRoutine placed on the last row's centre.
        room.RemoveOverrideTileType (tileTable [tileTable.Count-1][2]);

        step = tileTable.Count-1;
        // Walks from the last row to row 0. It shows the room's own tiles on each row and moves
        // every spawned piece back one row, destroying whatever was already in that previous row.
        while (-1 < step)
        {
            for (int i = 0; i < tileTable[step].Length; i++)
            {
                Point tile = tileTable[step][i];

                RoomTileInstanceSetActive(tile, true);

                if (0 < step)
                {
                    int previous_step   = step - 1;
                    Point previous_tile = tileTable[previous_step][i];

                    ClearTileInstance(previous_step, i);

                    GameObject tile_instance = tileInstanceTable[step, i];
                    if (tile_instance != null) {
                        tile_instance.transform.position    = new Vector3(previous_tile.x, 0, previous_tile.y);
                    }
                    tileInstanceTable[previous_step, i]     = tile_instance;

                    tile_instance           = room.GetTileInstance(previous_tile.x, previous_tile.y);

                    if (tile_instance != null) {
                        tile_instance.SetActive(true);
                    }
                }
            }

            yield return new WaitForSeconds(0.1f);

            step--;
        }

        // The loop leaves step at -1, so tileTable[step+1] is row 0, the only row whose pieces are
        // still alive.
        for (int i = 0; i < tileTable[step+1].Length; i++)
            ClearTileInstance(0, i);

        tileInstanceTable = null;
        if (onStateChange != null) {
            onStateChange.Invoke();
        }
    }

    public void Close (bool instant = false)
    {
        // Runs when the entrance is open, or for a secret entrance on the instant close made in
        // Initialize while IsOpen is still false. With a null tileset nothing is spawned and
        // IsOpen is left unchanged, but the player listener is still removed.
        if (IsOpen || (itIsSecret && instant))
        {
            Tileset tileset = room.Tileset;
			if (tileset != null)
			{
                if (!instant)
                {
                    AudioManager.Instance.Play(AudioTrigger.ROOM_CLOSE);
                    LevelManager.Instance.CameraShake.Shake(0.025f, 0.5f, 0);
                }

                StartCoroutine(CloseRoutine(tileset, instant));
                IsOpen = false;
			}

            LevelManager.Instance.PlayerEvent.RemoveListener(OnPlayerEvent);
        }
    }

    private IEnumerator CloseRoutine (Tileset tileset, bool instant)
    {
        // Row 0 gets pieces only in slots 1–3: inner corners on both sides and the main wall in
        // the centre, or WALL_SECRET there for secret entrances. Slots 0 and 4 stay null.
        tileInstanceTable = new GameObject[tileTable.Count, 5];

        tileInstanceTable[0, 0] = null;
            
        WallType main_wall_type;
        switch (location)
        {
            case Location.TOP:
                tileInstanceTable[0, 1]   = GetTileInstance (room, new Point (), tileset.WallTileset, TileType.WALL, WallType.TOP_LEFT_INNER);
                tileInstanceTable[0, 2]   = GetTileInstance (room, new Point (), tileset.WallTileset, (itIsSecret) ? TileType.WALL_SECRET : TileType.WALL, WallType.TOP);
                tileInstanceTable[0, 3]   = GetTileInstance (room, new Point (), tileset.WallTileset, TileType.WALL, WallType.TOP_RIGHT_INNER);
                main_wall_type          = WallType.TOP;
                break;
            case Location.RIGHT:
                tileInstanceTable[0, 1]   = GetTileInstance (room, new Point (), tileset.WallTileset, TileType.WALL, WallType.BOTTOM_RIGHT_INNER);

                tileInstanceTable[0, 2]   = GetTileInstance (room, new Point (), tileset.WallTileset, (itIsSecret) ? TileType.WALL_SECRET : TileType.WALL, WallType.RIGHT);

                tileInstanceTable[0, 3]   = GetTileInstance (room, new Point (), tileset.WallTileset, TileType.WALL, WallType.TOP_RIGHT_INNER);
                main_wall_type          = WallType.RIGHT;
                break;
            case Location.BOTTOM:
                tileInstanceTable[0, 1]   = GetTileInstance (room, new Point (), tileset.WallTileset, TileType.WALL, WallType.BOTTOM_RIGHT_INNER);

                tileInstanceTable[0, 2]   = GetTileInstance (room, new Point (), tileset.WallTileset, (itIsSecret) ? TileType.WALL_SECRET : TileType.WALL, WallType.BOTTOM);

                tileInstanceTable[0, 3]   = GetTileInstance (room, new Point (), tileset.WallTileset, TileType.WALL, WallType.BOTTOM_LEFT_INNER);
                main_wall_type          = WallType.BOTTOM;
                break;
            case Location.LEFT:
                tileInstanceTable[0, 1]   = GetTileInstance (room, new Point (), tileset.WallTileset, TileType.WALL, WallType.BOTTOM_LEFT_INNER);

                tileInstanceTable[0, 2]   = GetTileInstance (room, new Point (), tileset.WallTileset, (itIsSecret) ? TileType.WALL_SECRET : TileType.WALL, WallType.LEFT);

                tileInstanceTable[0, 3]   = GetTileInstance (room, new Point (), tileset.WallTileset, TileType.WALL, WallType.TOP_LEFT_INNER);
                main_wall_type          = WallType.LEFT;
                break;
            default:
                yield break;
        }
        tileInstanceTable[0, 4] = null;

        // The override is applied before the animation starts, so the room reads the passage end
        // as WALL from the first frame.
        room.OverrideTileType (tileTable [tileTable.Count-1][2], TileType.WALL);

        int step = 0;
        // Each step hides the room's tiles on the previous row and pushes every piece forward one
        // row. The slot left behind is filled with a TileType.NONE instance.
        while (step < tileTable.Count)
		{
			for (int i = 0; i < tileTable[step].Length; i++)
			{
                Point tile = tileTable[step][i];

                if (0 < step)
				{
                    int previous_step   = step - 1;
                    Point previous_tile = tileTable[previous_step][i];

                    RoomTileInstanceSetActive(previous_tile, false);

                    GameObject entrance_tile_instance;
                    // On the final step the side pieces are rebuilt as the main wall type, and the
                    // room's tiles on the last row's sides are hidden.
                    if (step == tileTable.Count-1)
                    {
                        // Last, so open tile.
                        entrance_tile_instance      = GetTileInstance(room, previous_tile, tileset.WallTileset, TileType.NONE);

                        if (i == 1 || i == 3)
                        {
                            RoomTileInstanceSetActive(tile, false);
                            ClearTileInstance(previous_step, i);
                            tileInstanceTable[previous_step, i] = GetTileInstance(room, tileTable[previous_step][i], tileset.WallTileset, TileType.WALL, main_wall_type);
                        }

                    } else
                        entrance_tile_instance      = GetTileInstance(room, previous_tile, tileset.WallTileset, TileType.NONE);

                    tileInstanceTable[step, i]   = tileInstanceTable[previous_step, i];
					tileInstanceTable[previous_step, i]   = entrance_tile_instance;

                    // Only for bottom entrances on the final step: a tileset whose name contains
                    // "forest" hides the piece that moved, and one containing "ranch" hides the
                    // piece left behind.
                    if (location == Location.BOTTOM && step == tileTable.Count-1)
                    {
                        GameObject tile_instance = null;
                        if (room.Tileset.name.ToLower().Contains("forest"))
                        {
                            tile_instance = tileInstanceTable[step, i];
                        } else if (room.Tileset.name.ToLower().Contains("ranch")) {
                            tile_instance = tileInstanceTable[previous_step, i];
                        }

                        if (tile_instance != null)
                        {
                            tile_instance.SetActive(false);
                        }
                    }
                }

                if (tileInstanceTable[step, i] != null)
                {
                    tileInstanceTable[step, i].transform.position = new Vector3(tile.x, 0, tile.y);
                }

                // Bombs lying in the passage as it closes are told to dispose through
                // DisposeOnRoomClose.
                if (room.GetTileType(tile, true) == TileType.BOMB)
                {
                    GameObject bomb_instance = room.GetTileInstance(tile.x, tile.y);
                    if (bomb_instance != null)
                    {
                        Explosive explosive = bomb_instance.GetComponent<Explosive>();
                        if (explosive != null)
                        {
                            explosive.DisposeOnRoomClose();
                        }
                    }
                }
            }

            // An instant close runs every step in a single frame.
            if (!instant)
                yield return new WaitForSeconds(0.1f);

            step++;
		}

        if (onStateChange != null) {
            onStateChange.Invoke();
        }
    }

    private void RoomTileInstanceSetActive (Point tile, bool is_active)
    {
        GameObject tile_instance = room.GetTileInstance(tile.x, tile.y);

        if (tile_instance != null)
        {
            // Objects carrying an Explosive are left untouched, so bombs stay visible while
            // passage tiles are toggled.
            Explosive explosive   = tile_instance.GetComponent<Explosive>();
            if (explosive != null) {
                return;
            }
            tile_instance.SetActive(is_active);
        }
    }

    /// <summary>
    /// wall_type is only used for WALL; any other type asks the tileset by type alone. A spawned
    /// TileBehaviour is initialized with this room and tile.
    /// </summary>
    private GameObject GetTileInstance (Room room, Point tile, WallTileset wall_tileset, TileType tile_type, WallType wall_type = WallType.NONE)
    {
        GameObject tile_instance;
        switch (tile_type) {
            case (TileType.WALL):
                tile_instance = wall_tileset.GetTileInstance (tile_type, wall_type);
                break;
            default:
                tile_instance = wall_tileset.GetTileInstance(tile_type);
                break;
        }

        if (tile_instance != null) {
            TileBehaviour tile_behaviour = tile_instance.GetComponent<TileBehaviour>();
            if (tile_behaviour != null)
                tile_behaviour.Initialize(room, tile);
        }

        return tile_instance;
    }

    /// <summary>
    /// The slot is not cleared here; every caller either overwrites it right afterwards or discards
    /// the whole table.
    /// </summary>
    private void ClearTileInstance(int dimension, int index) {
        GameObject tile_instance = tileInstanceTable[dimension, index];

        if (tile_instance != null) {
            Destroy(tile_instance);
        }
    }


    private TileType GetTileType(Room room, Point tile)
    {
        return room.GetTileType(tile.x, tile.y, true);
    }

    private void OnTileEvent (TileEventType type, TileBehaviour tile_behaviour)
    {
        switch (type)
        {
            case TileEventType.BOMB_DETONATION:
                // itIsSecret is cleared first so that Open's guard lets the entrance open; after
                // that the listener is removed, so this happens only once.
                if (tile_behaviour.Tile == trigger)
                {
                    itIsSecret = false;
                    Open();
                    Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.MISC_CHIME);
                    LevelManager.Instance.TileEvent.RemoveListener(OnTileEvent);
                }
                break;
            default:
                break;
        }
    }

	private void OnPlayerEvent (PlayerEventType type, Player player)
	{
		switch (type)
		{
			case PlayerEventType.MOVE:
				// Acts on the first move onto a non-PATH tile. It fires OnTriggerEnter only while
				// enemies are alive, but unsubscribes either way.
				if (player.GetTileType () != TileType.PATH)
				{
                    if (LevelManager.Instance.LivingEnemyCount > 0 && OnTriggerEnter != null) {
                        OnTriggerEnter.Invoke();
                    }
                    LevelManager.Instance.PlayerEvent.RemoveListener(OnPlayerEvent);
                }

				break;
			default:

				break;
		}
	}
}
