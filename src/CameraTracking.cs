/*
 * Places the camera rig above the current room at a set pitch, height and z offset, and in
 * single-player follows the player within the room's bounds. Start measures the camera's ground
 * footprint by casting viewport rays onto the y=0 plane, compares it with the room's play area to
 * decide per axis whether to follow, and builds a CameraPlane for visibility tests. Update feeds
 * the player position to UpdatePosition, which clamps the footprint to the play area and moves the
 * rig. A player once seen and then out of view raises PLAYER_EXIT.
 */
using UnityEngine;

public class CameraTracking : MonoBehaviour
{
	public Vector3 bossRoomPosition = new Vector3(13, 0, 11);

	[Header("GameplayCamera")]
	public float gameplayCamFov = 30.0f;
	public float gameplayCamRotation = 70;
	public float gameplayCamY = 25.0f;
	public float gameplayCamZ = -9.0f;

	[Header("ShopCamera")]
	public float shopCamFov = 30.0f;
	public float shopCamRoration = 70;
	public float shopCamY = 25.0f;
	public float shopCamZ = -9.0f;

	private Camera[] cameraTable;
	private float xRotation;
	private float yOffset;
	private float zOffset;

	public bool moveHorizontal;
	public bool moveVertical;

	private Player player;

	private Rect cameraRect;
	private Rect playAreaRect;
	private CameraPlane cameraPlane;

	[HideInInspector]
	public Rect roomRect;

	public bool enableShopCameraSwitch = false;
	private bool itUpdatesPosition;
	private bool itHasSeenPlayer;
	private bool isInShopCamera;

	private void Start()
	{
		itHasSeenPlayer = false;
		isInShopCamera = false;
		itUpdatesPosition = true;
		Room currentRoom = LevelManager.Instance.CurrentRoom;

		// Registers with LevelManager and makes this transform the billboard target before
		// anything else.
		LevelManager.Instance.Camera = this;
		CameraBillboard.SetLookAtTarget(transform);

		cameraTable = GetComponentsInChildren<Camera>();

		xRotation = gameplayCamRotation;
		yOffset = gameplayCamY;
		zOffset = gameplayCamZ;

		// Multiplayer fits the whole play area once and returns, leaving cameraPlane null, so
		// IsInView always returns false and Update never moves the rig.
		if (GameManager.Instance.IsMultiplayer) {
			transform.rotation = Quaternion.Euler(xRotation, 0, 0);
			transform.position = this.GetCameraPosition(currentRoom);
			return;
		}

		if (currentRoom == null)
			return;

		Vector3 target = currentRoom.PlayerSpawnPosition;
		// The rig must sit at the spawn before the viewport rays are cast, because the footprint
		// depends on the current transform.
		this.SetCameraPosition(target);

		// Camera Bounds
		Plane plane = new Plane(Vector3.up, Vector3.zero);
		// The rectangle's x extent comes from the edges at mid-height and its z extent from the
		// edges at mid-width.
		Vector3 cameraLeft = GetWorldPosition(plane, new Vector3(0, 0.5f, 0));
		Vector3 cameraRight = GetWorldPosition(plane, new Vector3(1, 0.5f, 0f));
		Vector3 cameraTop = GetWorldPosition(plane, new Vector3(0.5f, 1));
		Vector3 cameraBottom = GetWorldPosition(plane, new Vector3(0.5f, 0));

		cameraRect = new Rect(cameraLeft.x, cameraBottom.z, cameraRight.x - cameraLeft.x,
							  cameraTop.z - cameraBottom.z);

		// Shifting by half a tile keeps tile centres at integer coordinates inside the rectangle:
		// width 10 covers -0.5 to 9.5.
		roomRect = new Rect(-0.5f, -0.5f, currentRoom.Width, currentRoom.Height);

		// One padding block is roughly 3.6 inwards from the each edge of the room
		if (currentRoom.Padding < 3) {
			playAreaRect = roomRect;
		} else {
			// For example, padding 5 gives 4, so a room 20 wide yields a play area 16 wide centred
			// in the room; padding below 3 uses the whole room.
			int roomPadding = (currentRoom.Padding * 2) - 6;
			playAreaRect = new Rect();
			playAreaRect.size = new Vector3(currentRoom.Width - roomPadding, currentRoom.Height - roomPadding);
			playAreaRect.center = roomRect.center;
		}

		// Gets the vertical offset for the camera based on the z-axis
		zOffset = transform.position.z - cameraRect.center.y;
		// zOffset is the z gap between the rig and the footprint centre, so SetCameraPosition(c)
		// centres the view on c. Copying it into gameplayCamZ lets a return from the shop camera
		// reuse the measured value.
		gameplayCamZ = zOffset;

		// An axis is followed only when the footprint is narrower than the play area; otherwise
		// the footprint is centred on the play area along that axis.
		moveHorizontal = cameraRect.width < playAreaRect.width;

		if (moveHorizontal == false) {
			Vector2 center = cameraRect.center;
			center.x = playAreaRect.center.x;
			cameraRect.center = center;
		}

		moveVertical = cameraRect.height < playAreaRect.height;

		if (moveVertical == false) {
			Vector2 center = cameraRect.center;
			center.y = playAreaRect.center.y;
			cameraRect.center = center;

			// If neither axis can move, the rig is placed once and itUpdatesPosition stops
			// UpdatePosition from moving it again.
			if (moveHorizontal == false) {
				SetCameraPosition(new Vector3(cameraRect.center.x, 0, cameraRect.center.y));
				itUpdatesPosition = false;
			}
		}

		// Sets the limited camera view box
		cameraPlane = new CameraPlane();
		// Built after any recentring, so the stored corner offsets match the final pose;
		// UpdatePosition later shifts only its centre.
		cameraPlane.Initialize(Camera.main, plane);

		//  Sets the camera position
		UpdatePosition(target);
	}

	private void Update()
	{
		if (GameManager.Instance.IsMultiplayer == false) {
			// The player is fetched lazily and tested by the centre of its renderer bounds; a null
			// cameraPlane counts as in view.
			if (player == null) {
				player = LevelManager.Instance.Player;
			} else if (cameraPlane == null || cameraPlane.Contains(player.characterRenderer.bounds.center)) {
				itHasSeenPlayer = true;
				UpdatePosition(player.transform.position);
			} else {
				// Only a player seen at least once triggers the exit, and disabling this component
				// stops Update, so the event fires once.
				if (itHasSeenPlayer) {
					// Player Dead/Left Room
					this.enabled = false;
					GameManager.Instance.HandleGameEventFromComponent(GameEventType.PLAYER_EXIT, player);
				}
			}
		}

		// Runs in both modes and draws the grid's play area each frame as a debug outline.
		DrawRect(LevelManager.Instance.CurrentRoom.MainGrid.PlayArea, Color.red);
	}

	private void UpdatePosition(Vector3 target)
	{
		if (itUpdatesPosition) {
			if (moveHorizontal || moveVertical) {
				Vector2 rectCenter = cameraRect.center;

				if (moveHorizontal) {
					rectCenter.x = target.x;
				}

				if (moveVertical) {
					rectCenter.y = target.z;
				}

				cameraRect.center = rectCenter;

				// world X position. Check bounds
				if (moveHorizontal) {
					// Setting xMin keeps xMax and changes the width, so the width is restored
					// afterwards to slide the rectangle instead. For example, with play area 0–20,
					// width 8 and target x 18, xMax becomes 22, so xMin is set to 12 and the
					// centre ends at 16.
					float width = cameraRect.width;

					if (cameraRect.xMin < playAreaRect.xMin) {
						cameraRect.xMin = playAreaRect.xMin;
					} else if (cameraRect.xMax > playAreaRect.xMax) {
						cameraRect.xMin = playAreaRect.xMax - width;
					}

					cameraRect.width = width;
				}

				// world z position. Check bounds
				if (moveVertical) {
					float height = cameraRect.height;

					if (cameraRect.yMin < playAreaRect.yMin) {
						cameraRect.yMin = playAreaRect.yMin;
					} else if (cameraRect.yMax > playAreaRect.yMax) {
						cameraRect.yMin = playAreaRect.yMax - height;
					}

					cameraRect.height = height;
				}
			}

			if (!isInShopCamera) {
				SetCameraPosition(new Vector3(cameraRect.center.x, 0, cameraRect.center.y));
				cameraPlane.UpdateCenter(new Vector3(cameraRect.center.x, 0, cameraRect.center.y));
			} else {
				// In shop mode the rig tracks the target directly, without clamping, and
				// cameraPlane is not moved.
				SetCameraPosition(new Vector3(target.x, 0, target.z));
			}
		}
	}

	private void SetCameraPosition(Vector3 camera_position)
	{
		// The input y is replaced by the height and the z offset is added. The pitch is reapplied
		// each call so that values swapped by ActivateStoreyCamera take effect.
		camera_position.y = yOffset;
		camera_position.z += zOffset;

		transform.position = camera_position;
		transform.rotation = Quaternion.Euler(xRotation, 0, 0);
	}

	private Vector3 GetWorldPosition(Plane plane, Vector3 viewport_point)
	{
		Ray ray = Camera.main.ViewportPointToRay(viewport_point);

		if (plane.Raycast(ray, out float hitDistance))
			return ray.GetPoint(hitDistance);

		throw new System.Exception("Ray missed! " + viewport_point.ToString());
	}

	/// <summary>
	/// Temporarily puts the main camera at (0,1,0) to measure its ground rectangle at height 1. It
	/// then finds the scale d at which the play area plus 2 units per side fits, and walks back
	/// along the view ray from the play-area centre to the plane y = d. The camera is restored, and
	/// if a ray misses the result is the zero vector.
	/// </summary>
	private Vector3 GetCameraPosition(Room current_room)
	{
		Rect plane;

		Vector3 position = Camera.main.transform.position;

		Camera.main.transform.position = Vector3.up;
		Vector3 result = default;

		if (this.GetCameraGroundRect(Camera.main, out plane)) {
			Rect rect2 = current_room.MainGrid.PlayArea;
			float d = Mathf.Max((rect2.width + 4) / plane.width, (rect2.height + 4) / plane.height);
			Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
			ray.origin = new Vector3(rect2.center.x, 0, rect2.center.y);
			ray.direction = -ray.direction;

			if (new Plane(Vector3.down, d).Raycast(ray, out float hit)) {
				result = ray.GetPoint(hit);
			}
		}

		Camera.main.transform.position = position;

		return result;
	}

	private void DrawRect(Rect rect, Color color)
	{
		Debug.DrawLine(new Vector3(rect.xMin, 0, rect.yMax), new Vector3(rect.xMax, 0, rect.yMax), color);
		Debug.DrawLine(new Vector3(rect.xMin, 0, rect.yMin), new Vector3(rect.xMax, 0, rect.yMin), color);
		Debug.DrawLine(new Vector3(rect.xMin, 0, rect.yMin), new Vector3(rect.xMin, 0, rect.yMax), color);
		Debug.DrawLine(new Vector3(rect.xMax, 0, rect.yMin), new Vector3(rect.xMax, 0, rect.yMax), color);
	}

	/// <summary>
	/// Tile x and y map directly to world x and z.
	/// </summary>
	public bool IsTileInView(Point tile)
	{
		return this.IsInView(new Vector3(tile.x, 0, tile.y));
	}

	public bool IsInView(Vector3 position)
	{
		return cameraPlane != null && cameraPlane.Contains(position);
	}

	// Change Gameplay Camera To Shop Camera

	public void ActivateStoreyCamera(Point door_tile)
	{
		// Each call toggles between gameplay and shop settings and flips the player's billboard
		// mode, so it needs player already fetched by Update. Entering the shop snaps the rig's x
		// to the door tile.
		if (enableShopCameraSwitch) {
			CameraBillboard cameraBillboard = player.GetComponentInChildren<CameraBillboard>();
			cameraBillboard.lookatCamera = !cameraBillboard.lookatCamera;
			isInShopCamera = !isInShopCamera;

			if (!isInShopCamera) {
				ActivateStoreyCamera(gameplayCamFov, gameplayCamRotation, gameplayCamY, gameplayCamZ, door_tile);
				cameraBillboard.fixedAngle = 50f;
			} else {
				ActivateStoreyCamera(shopCamFov, shopCamRoration, shopCamY, shopCamZ, door_tile);
				Vector3 shopCamPosition = this.gameObject.transform.position;
				shopCamPosition.x = door_tile.x;
				this.gameObject.transform.position = shopCamPosition;
			}
		}
	}

	private void ActivateStoreyCamera(float field_of_view, float x_rotation,
	                                  float y_offset, float z_offset, Point door_tile)
	{
		foreach (var gameCam in cameraTable) {
			gameCam.fieldOfView = field_of_view;
		}

		Vector3 basePosition = this.transform.position;
		// The old z offset is removed first so that the ground point under the view stays fixed
		// while pitch, height and offset change.
		basePosition.z -= zOffset;

		xRotation = x_rotation;
		yOffset = y_offset;
		zOffset = z_offset;

		SetCameraPosition(basePosition);
		CameraBillboard.SetLookAtTarget(transform);
	}

	/// <summary>
	/// The rectangle spans the ground hits of the bottom-left and top-right viewport corners, and
	/// the method returns false if either ray misses the y=0 plane.
	/// </summary>
	private bool GetCameraGroundRect(Camera camera, out Rect rect)
	{
		Ray ray = camera.ViewportPointToRay(Vector3.zero);
		Ray ray2 = camera.ViewportPointToRay(Vector3.one);
		Plane plane = new Plane(Vector3.up, 0f);
		rect = new Rect();
		float inEnter;
		if (!plane.Raycast(ray, out inEnter)) {
			return false;
		}
		Vector3 point = ray.GetPoint(inEnter);
		rect.min = new Vector2(point.x, point.z);
		if (!plane.Raycast(ray2, out inEnter)) {
			return false;
		}
		point = ray2.GetPoint(inEnter);
		rect.max = new Vector2(point.x, point.z);

		return true;
	}
}
