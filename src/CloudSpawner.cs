/*
 * Spawns numberOfClouds clouds once, as soon as the camera's CameraTracking reports a room
 * rectangle with a non-zero width, and then destroys its own GameObject. The room height is split
 * into equal rows, with one cloud at the middle of each row. Each cloud gets a random x within the
 * room width and a random projector material.
 */
using UnityEngine;

public class CloudSpawner : MonoBehaviour
{
  public GameObject cloudPrefab;
  public Material[] cloudMaterial;
  public int numberOfClouds;
  public GameObject mainCamera;

  private Rect roomRect;
  private bool cloudsSpawned;
  private float borderOffset;

  private void Start()
	{
    borderOffset = 5.0f;
    roomRect = new Rect();
    cloudsSpawned = false;
  }
  
	private void Update()
	{
    // Zero width means no room rectangle has been read yet, so this polls the camera every frame
    // until one appears.
    if (roomRect.width == 0)
    {
      roomRect = mainCamera.GetComponent<CameraTracking>().roomRect;
    }
    else if (!cloudsSpawned)
    {
      SpawnClouds();
      cloudsSpawned = true;
    }
	}

  private void SpawnClouds()
  {
    GameObject go = new GameObject();
    go.name = "Clouds";
    GameObject cloudInstance;
    Vector3 spawnPos;

    // For example, height 20 with 4 clouds gives rows 5 apart, centred at z = 2.5, 7.5, 12.5 and
    // 17.5.
    float cloudRow = roomRect.height / numberOfClouds;
    float offsetCloudRow = cloudRow / 2.0f;

    for (int i = 0; i < numberOfClouds; i++)
    {
      spawnPos = new Vector3(Random.Range(0, roomRect.width), transform.position.y, cloudRow * i + offsetCloudRow);
      // The position given here is overwritten below, so only the rotation and the parent are kept
      // from these steps.
      cloudInstance = Instantiate(cloudPrefab, new Vector3(transform.position.x - borderOffset, transform.position.y, transform.position.z), Quaternion.identity) as GameObject;
      cloudInstance.transform.Rotate(90.0f, 0.0f, 0.0f);
      cloudInstance.transform.parent = go.transform;
      cloudInstance.transform.position = spawnPos;
      // Travel ends at room width plus the border offset, which lets a cloud clear the room before
      // it wraps.
      cloudInstance.GetComponent<Cloud>().maxTravelingDistance = roomRect.width + borderOffset;
      cloudInstance.GetComponent<Cloud>().borderOffset = borderOffset;
      cloudInstance.GetComponent<Projector>().material = cloudMaterial[Random.Range(0, cloudMaterial.Length)];
    }

    Destroy(gameObject);
  }
}
