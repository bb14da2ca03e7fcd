/*
 * Per-frame toss motion for a freshly spawned item: a vertical arc under gravity kept at or above
 * ground level, plus horizontal sliding that slows linearly until the component disables itself.
 */
using UnityEngine;

public class ItemSpawnEffect : MonoBehaviour
{
    public float speedY;

    public float gravity;

    public float directionalSpeed;

    public float directionalDrag;

    public Vector3 direction;

    void Update()
    {
        float directionalSpeedStep = directionalSpeed * Time.deltaTime;
        float directionalDragStep = directionalDrag * Time.deltaTime;

        if (directionalSpeed <= 0.0f)
        {
            this.enabled = false;
        }

        if (transform.position.y <= 0.0f && speedY < 0.0f)
        {
            speedY = 0.0f;
        }

        Vector3 directionalVector = (direction * directionalSpeedStep);
        transform.position = new Vector3(transform.position.x + directionalVector.x, Mathf.Max(0.0f, transform.position.y + (speedY * Time.deltaTime)), transform.position.z + directionalVector.z);

        speedY -= gravity * Time.deltaTime;
        // The spawners' defaults, speed 0.5 and drag 0.5, stop sliding after about one second,
        // roughly 0.25 units away.
        directionalSpeed -= directionalDragStep;
    }
}
