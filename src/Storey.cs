/*
 * A single storey of a building: its tile grid, its doors, and two generated parts (floor and
 * ceiling), each carrying a StoreyPart component. Generate builds the parts through
 * BuildingFactory and places them at the world position. Initialize and Update pass through to
 * each door. Activate, Raise and Lower move the storey between the LOWERED, RAISED and ACTIVATED
 * states. Raising a part fades it out and lifts it, and lowering a part fades it in and drops it.
 * StoreyPart runs that fade-and-move as a coroutine, using heights derived from the storey number.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Experimental.Director;

using Utility.Audio;

using UnityEngine.SceneManagement;

[Serializable]
public class Storey
{
  public enum StoreyState
  {
    LOWERED,
    RAISED,
    ACTIVATED
  }

  [SerializeField] protected TileGrid tileGrid;
  [SerializeField] protected List<Door> doorTable;
  /// <summary>
  /// Not serialized. Generate rebuilds these parts and destroys any previous ones first.
  /// </summary>
  protected StoreyPart floor;
  protected StoreyPart ceiling;

  protected int number;
  /// <summary>
  /// Tile offset built from the world position passed to Generate. Doors add it to their positions,
  /// and Regenerate turns it back into a position with y set to 0.
  /// </summary>
  protected Point offset;

  public Storey()
  {
    
  }

  public Storey(TileType[] tile_table, int width, int height)
  {
    tileGrid = new TileGrid(tile_table, width, height, RoomHelper.CalculatePadding(tile_table, width, height));
  }

  /// <summary>
  /// Starts as LOWERED, the enum's default value.
  /// </summary>
  public StoreyState State
  {
    get;
    private set;
  }

  public TileGrid TileGrid
  {
    get { return tileGrid; }
  }

  public TileType[] TileTable
  {
    get { return tileGrid.TileTable; }
  }

  public int Width
  {
    get { return tileGrid.Width; }
  }

  public int Height
  {
    get { return tileGrid.Height; }
  }

  public Transform Container
  {
    get;
    private set;
  }

  public void AddDoor(Door door)
  {
    if (doorTable == null)
    {
      doorTable = new List<Door>();
    }

    doorTable.Add(door);
  }

  public virtual void Instantiate()
  {

  }

  public virtual void Generate(Vector3 world_position, int number, bool generate_ceiling = true)
  {
    this.number = number;
    offset = new Point(world_position);

    /* Destroy the old storey */
    if (floor != null)
    {
      GameObject.Destroy(floor.gameObject);
    }

    // The factory's holder gets a StoreyPart, whose Initialize sets the lowered and raised heights
    // from the storey number.
    floor = BuildingFactory.Instance.GenerateStoreyFloor(this, merge_meshes: true).AddComponent<StoreyPart>();
    floor.transform.position = world_position;
    floor.Initialize(number);

    /* Generate the upper storey after the lower storey is created. */
    if (generate_ceiling)
    {
      if (ceiling != null)
      {
        GameObject.Destroy(ceiling.gameObject);
      }

      ceiling = BuildingFactory.Instance.GenerateStoreyCeiling(this, merge_meshes: true).AddComponent<StoreyPart>();
      ceiling.transform.position = world_position;
      ceiling.Initialize(number);
    }

    // Doors spawned later are parented here, so they sit on the floor part.
    Container = floor.transform;
  }

  /* Regenerate the building with updated tiles */
  public void Generate()
  {
    tileGrid.Generate();
  }

  public void Regenerate()
  {
    // Rebuilds at the stored offset and number, then initializes the doors again so that tile
    // changes show up.
    Generate(new Vector3(offset.x, 0, offset.y), number);
    Initialize();
  }

  public virtual void Initialize()
  {
    if (doorTable != null)
    {
      for (int i = 0; i < doorTable.Count; i++)
      {
        doorTable[i].Initialize(this, offset);
      }
    }
  }

  public virtual void Update(Player player)
  {
    if (doorTable != null)
    {
      for (int i = 0; i < doorTable.Count; i++)
      {
        doorTable[i].Update(player, this);
      }
    }
  }

  public void Activate()
  {
    // ACTIVATED means the floor is down and the ceiling is raised away. From LOWERED only the
    // ceiling has to lift; from RAISED only the floor has to come back down.
    switch (State)
    {
      case StoreyState.LOWERED:
        AudioManager.Instance.Play(AudioTrigger.BUILDING_OPEN);
        ceiling.Raise();
        break;
      case StoreyState.RAISED:
        floor.Lower();
        break;
    }

    State = StoreyState.ACTIVATED;
  }

  public void Raise()
  {
    // From LOWERED the ceiling lifts and then falls through to the ACTIVATED case, so both parts
    // end up raised.
    switch (State)
    {
      case StoreyState.LOWERED:
        ceiling.Raise();
        goto case StoreyState.ACTIVATED;
      case StoreyState.ACTIVATED:
        floor.Raise();
        break;
    }

    State = StoreyState.RAISED;
  }

  public void Lower()
  {
    // From RAISED the floor drops and then falls through to lowering the ceiling, so both parts
    // end down. The close sound plays in either case.
    switch (State)
    {
      case StoreyState.RAISED:
        floor.Lower();
        goto case StoreyState.ACTIVATED;
      case StoreyState.ACTIVATED:
        ceiling.Lower();
        AudioManager.Instance.Play(AudioTrigger.BUILDING_CLOSE);
        break;
    }

    State = StoreyState.LOWERED;
  }

  public IEnumerator Transition(GameObject obj, float target_alpha, float target_y, float duration)
  {
    if (!obj.activeSelf)
    {
      obj.SetActive(true);
    }

    Renderer renderer = obj.GetComponent<Renderer>();
    Transform transform = obj.transform;

    float start_alpha = renderer.material.color.a;
    target_alpha = Mathf.Min(1.0f, Mathf.Max(target_alpha, 0.0f));

    /* Interpolate to the target alpha */
    if (target_alpha != start_alpha)
    {
      float time = 0.0f;

      // Duration is scaled to the distance left. Fading in from alpha 0.5 with a duration of 0.25
      // leaves 0.125, while fading out from alpha 1 keeps the full 0.25.
      if (target_alpha < start_alpha)
      {
        duration -= (1.0f - start_alpha) * duration;
      }
      else
      {
        duration -= start_alpha * duration;
      }

      Vector3 start_position = obj.transform.position;
      Vector3 target_position = obj.transform.position;
      target_position.y = target_y;

      while (time < duration)
      {
        time += Time.deltaTime;
        float progress = time / duration;

        renderer.material.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(start_alpha, target_alpha, progress));
        transform.position = Vector3.Lerp(start_position, target_position, progress);

        yield return null;
      }
    }

    if (target_alpha == 0.0f)
    {
      obj.SetActive(false);
    }

    yield return null;
  }

  public void SetTileType(int x, int y, TileType tile_type)
  {
    tileGrid.SetTileType(x, y, tile_type);
  }

  public TileType GetTileType(int x, int y)
  {
    return tileGrid.GetTileType(x, y);
  }
}

public class StoreyPart : MonoBehaviour
{
  /// <summary>
  /// Each storey number sits 2 units higher, and raising lifts a part 5 units above that. For
  /// storey 1, the lowered height is 2 and the raised height is 7.
  /// </summary>
  private const float storeyHeight = 2.0f;
  private const float raiseHeight = 5.0f;
  private const float duration = 0.25f;

  private float loweredHeight;
  private float raisedHeight;

  private Renderer[] renderers;

  public void Initialize(int storey_number)
  {
    loweredHeight = storey_number * storeyHeight;
    raisedHeight = loweredHeight + raiseHeight;

    renderers = GetComponentsInChildren<Renderer>();
  }

  public void Raise()
  {
    if (!gameObject.activeSelf)
    {
      gameObject.SetActive(true);
    }

    foreach (Renderer renderer in renderers)
    {
      // Raising swaps every renderer to the shared transparent material before fading out. The
      // opaque material comes back only once a later Lower has fully faded in.
      renderer.material = BuildingFactory.Instance.Tileset.transparentMaterial;
    }

    // Stopping any running transition first keeps a raise and a lower from moving the part at the
    // same time.
    StopAllCoroutines();
    StartCoroutine(Transition(0.0f, raisedHeight, duration));
  }

  public void Lower()
  {
    if (!gameObject.activeSelf)
    {
      gameObject.SetActive(true);
    }

    StopAllCoroutines();
    StartCoroutine(Transition(1.0f, loweredHeight, duration));
  }

  public IEnumerator Transition(float target_alpha, float target_y, float duration)
  {
    // The first renderer's alpha stands for all of them, since they are always faded together.
    float start_alpha = renderers[0].material.color.a;
    target_alpha = Mathf.Min(1.0f, Mathf.Max(target_alpha, 0.0f));

    /* Interpolate to the target alpha */
    if (target_alpha != start_alpha)
    {
      float time = 0.0f;

      if (target_alpha < start_alpha)
      {
        duration -= (1.0f - start_alpha) * duration;
      }
      else
      {
        duration -= start_alpha * duration;
      }

      Vector3 start_position = transform.position;
      Vector3 target_position = transform.position;
      target_position.y = target_y;

      while (time < duration)
      {
        time += Time.deltaTime;
        // Progress can pass 1 on the last frame, but Mathf.Lerp and Vector3.Lerp clamp it, so the
        // colour and position land exactly on their targets.
        float progress = time / duration;

        foreach (Renderer renderer in renderers)
        {
          renderer.material.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(start_alpha, target_alpha, progress));
          renderer.material.SetInt("_ZWrite", 1);
        }

        transform.position = Vector3.Lerp(start_position, target_position, progress);

        yield return null;
      }

      // A fully faded part is deactivated, and both Raise and Lower reactivate it before starting.
      if(target_alpha == 0.0f)
      {
        gameObject.SetActive(false);
      }
      else if(target_alpha == 1.0f)
      {
        foreach (Renderer renderer in renderers)
        {
          renderer.material = BuildingFactory.Instance.Tileset.opaqueMaterial;
        }
      }
    }

    yield return null;
  }
}
