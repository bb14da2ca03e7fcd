using UnityEngine;

/// <summary>
/// A camera's footprint on a plane, stored as four world corners that can be moved rigidly by a new
/// center.
/// </summary>
public class CameraPlane
{
	public Vector3 Center { get; private set; }

	private Vector3 topLeft;
	private Vector3 topRight;
	private Vector3 bottomLeft;
	private Vector3 bottomRight;

	private Vector3 topLeftCenterOffset;
	private Vector3 topRightCenterOffset;
	private Vector3 bottomLeftCenterOffset;
	private Vector3 bottomRightCenterOffset;

	private Vector3 direction;

	public void Initialize(Camera camera, Plane plane)
	{
		//  Convert viewport to world coordinates
		topLeft = GetWorldPosition(camera, plane, new Vector3(0, 1));
		topRight = GetWorldPosition(camera, plane, new Vector3(1, 1));
		bottomLeft = GetWorldPosition(camera, plane, new Vector3(0, 0));
		bottomRight = GetWorldPosition(camera, plane, new Vector3(1, 0));

		// Get the approximate center of the camera plane
		float xCenter = (topRight.x + topLeft.x) / 2;
		// X comes from the top edge and Z from the left edge, and Y is always 0.
		float zCenter = (bottomLeft.z + topLeft.z) / 2;
		Center = new Vector3(xCenter, 0, zCenter);

		topLeftCenterOffset = topLeft - Center;
		topRightCenterOffset = topRight - Center;
		bottomLeftCenterOffset = bottomLeft - Center;
		bottomRightCenterOffset = bottomRight - Center;

		// Get the direction of the camera at an angle (Normal typically points straight out of the camera)
		direction = topRight - bottomRight;
		direction.Normalize();
	}

	/// <summary>
	/// The shape is captured once in Initialize. A change in camera rotation or field of view needs
	/// a new Initialize.
	/// </summary>
	public void UpdateCenter(Vector3 center)
	{
		Center = center;

		topLeft = center + topLeftCenterOffset;
		topRight = center + topRightCenterOffset;
		bottomLeft = center + bottomLeftCenterOffset;
		bottomRight = center + bottomRightCenterOffset;
	}

	public bool Contains(Vector3 position)
	{
		// If object is within the top and botton plane bounds
		if (bottomLeft.z < position.z && position.z < topLeft.z) {

			// Get the left and  right planes at the given object Z
			float axisMultiplier = direction.x * (position.z - bottomLeft.z);

			float left = bottomLeft.x - axisMultiplier;
			float right = bottomRight.x + axisMultiplier;

			// If object is within the left and right plane bounds
			if (left < position.x && position.x < right) {
				return true;
			}
		}

		return false;
	}

	public void Draw(Color color)
	{
		Debug.DrawLine(topLeft, topRight, color);
		Debug.DrawLine(topRight, bottomRight, color);
		Debug.DrawLine(bottomRight, bottomLeft, color);
		Debug.DrawLine(bottomLeft, topLeft, color);
	}

	private Vector3 GetWorldPosition(Camera camera, Plane plane, Vector3 viewport_point)
	{
		Ray ray = camera.ViewportPointToRay(viewport_point);

		if (plane.Raycast(ray, out float hitDistance))
			return ray.GetPoint(hitDistance);

		// Thrown when a corner ray never meets the plane, for example when it is parallel to the
		// plane or points away from it.
		throw new System.Exception("Ray missed! " + viewport_point.ToString());
	}
}
