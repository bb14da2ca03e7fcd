/*
 * Turns sprites to face a shared look-at target, a static transform whose rotation and flattened
 * yaw are broadcast to every billboard through one static UnityEvent. Each instance subscribes in
 * Start and unsubscribes in OnDestroy, and the first subscriber with no target set falls back to
 * the main camera's transform. A billboard that must never clip and leans far enough creates a
 * CameraBillboardSprite child. Update then hides that child while its owner tile is more than 1.5
 * units sideways from the camera and the neighbouring tile checked is a wall type.
 */
using UnityEngine;
using UnityEngine.Events;

public class CameraBillboard : MonoBehaviour
{
	public class LookAtEvent : UnityEvent<Quaternion, float> { }

	public TileBehaviour owner;
	private static LookAtEvent onLookAtEvent;
	private static float lookAtYRotation;

	private CameraBillboardSprite clippingSprite;
	public bool itShouldNeverClip = false;

	public bool lookatCamera = true;
	public float fixedAngle = 50f;
	private float angle;

	public static Transform LookAtTarget { get; private set; }

	public static void SetLookAtTarget(Transform target)
	{
		LookAtTarget = target;
		// Vector2.Angle is unsigned, from 0 to 180, so a forward of (1,0,1) gives 45 and forwards
		// pointing along +x and -x both give 90.
		lookAtYRotation = Vector2.Angle(Vector2.up, new Vector2(target.forward.x, target.forward.z));

		if (onLookAtEvent != null) {
			onLookAtEvent.Invoke(LookAtTarget.rotation, lookAtYRotation);
		}
	}

	public static void AddLookAtListener(UnityAction<Quaternion, float> look_at_listener)
	{
		if (onLookAtEvent == null) {
			onLookAtEvent = new LookAtEvent();
		}

		onLookAtEvent.AddListener(look_at_listener);

		if (LookAtTarget == null) {
			SetLookAtTarget(Camera.main.transform);
		} else {
			// Late subscribers are called at once with the current values, so they are oriented
			// before the next SetLookAtTarget.
			look_at_listener.Invoke(LookAtTarget.rotation, lookAtYRotation);
		}
	}

	public static void RemoveLookAtListener(UnityAction<Quaternion, float> look_at_listener)
	{
		if (onLookAtEvent == null)
			return;

		onLookAtEvent.RemoveListener(look_at_listener);
	}

	private void Start()
	{
		AddLookAtListener(UpdateLookAtRotation);
	}

	private void Update()
	{
		if (clippingSprite == null || owner == null)
			return;

		float xOffset = owner.transform.position.x - LevelManager.Instance.Camera.transform.position.x;

		// To the left of the camera the neighbour at x+1 is checked, and to the right the one at
		// x-1. Inside the ±1.5 band neither side is checked, so the child stays visible.
		if (xOffset < -1.5f) {
			switch (owner.Room.GetTileType(owner.Tile.x + 1, owner.Tile.y)) {
			case TileType.WALL:
			case TileType.INDESTRUCTIBLE:
			case TileType.WALL_SECRET:
				clippingSprite.gameObject.SetActive(false);
				return;
			}
		} else if (1.5f < xOffset) {
			switch (owner.Room.GetTileType(owner.Tile.x - 1, owner.Tile.y)) {
			case TileType.WALL:
			case TileType.INDESTRUCTIBLE:
			case TileType.WALL_SECRET:
				clippingSprite.gameObject.SetActive(false);
				return;
			}
		}

		// Reached only when no wall-type neighbour hid the child this frame.
		if (clippingSprite.gameObject.activeSelf == false) {
			clippingSprite.gameObject.SetActive(true);
		}
	}

	private void OnDestroy()
	{
		RemoveLookAtListener(UpdateLookAtRotation);
	}

	private void UpdateLookAtRotation(Quaternion target_rotation, float rotation_y)
	{
		SpriteRenderer renderer = GetComponent<SpriteRenderer>();
		if (lookatCamera)
			angle = target_rotation.eulerAngles.x;
		else
			angle = fixedAngle;

		transform.rotation = Quaternion.Euler(angle, rotation_y, 0);

		// Billboards without a renderer, or ones allowed to clip, disable themselves after
		// rotating so Update stops running. The UnityEvent still calls them on later target
		// changes because the listener stays registered.
		if (renderer == null || itShouldNeverClip == false) {
			enabled = false;
			return;
		}

		// The world height is the pixel height divided by pixels per unit, times the local y
		// scale. Tilting the top point about x by the camera pitch gives z = height·sin(pitch);
		// for example, height 2 at pitch 50 gives z ≈ 1.53, which is above 1, so a clipping child
		// is made.
		float height = renderer.sprite.rect.height / renderer.sprite.pixelsPerUnit;
		float yOffset = height * transform.localScale.y;
		Vector3 top = new Vector3(0, yOffset, 0);
		top = Quaternion.AngleAxis(target_rotation.eulerAngles.x, Vector3.right) * top;

		if (top.z > 1) {
			if (clippingSprite == null) {
				clippingSprite = new GameObject().AddComponent<CameraBillboardSprite>();
				clippingSprite.Initialize(renderer, target_rotation.eulerAngles.x, top);
				clippingSprite.transform.SetParent(transform);
				clippingSprite.transform.localPosition = Vector3.zero;
				clippingSprite.transform.localRotation = Quaternion.identity;
				clippingSprite.transform.localScale = Vector3.one;
			} else {
				clippingSprite.UpdateAngle(target_rotation.eulerAngles.x, top);
			}
		}
	}
}
