/*
 * Moves a cloud along world x at a random speed between minSpeed and maxSpeed, interpolating by
 * elapsed time, and wraps it back to -borderOffset once it reaches the end. Start reads the two
 * hidden fields, which CloudSpawner assigns right after instantiating, before Start runs.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
  public float minSpeed;
  public float maxSpeed;
  [HideInInspector]public float maxTravelingDistance;
  [HideInInspector]public float borderOffset;

  private float speed;

  private float startTime;
  private Vector3 startPosition;
  private Vector3 endPosition;
  private float movementLength;

  private void Start()
  {
    speed = Random.Range(minSpeed, maxSpeed);

    startTime = Time.time;
    startPosition = transform.position;
    endPosition = startPosition;
    // The end x equals maxTravelingDistance in world terms. For example, start x 3 and a maximum
    // of 25 give end x 3 + (25 - 3) = 25.
    endPosition.x += maxTravelingDistance - transform.position.x;
    movementLength = Vector3.Distance(startPosition, endPosition);
  }

  private void Update()
  {
    float distance_carried = (Time.time - startTime) * speed;
    float journey_fraction = distance_carried / movementLength;
    transform.position = Vector3.Lerp(startPosition, endPosition, journey_fraction);

    if (transform.position.x >= endPosition.x)
    {
      // After a wrap the path runs from -borderOffset, so the length becomes the full span, e.g.
      // 25 + 5 = 30.
      startPosition.x = -borderOffset;
      transform.position = startPosition;
      startTime = Time.time;
      movementLength = Vector3.Distance(startPosition, endPosition);
    }
  }
}
