/*
 * Holds serialized door data for one storey tile, plus its runtime behaviour. Initialize must run
 * before Update. It finds the UI and computes the trigger tile in room coordinates. For locked or
 * level-exit doors it spawns a door model and moves the trigger one row lower; otherwise it marks
 * the tile as an open door. Each frame, Update compares the player's tile with the trigger. A
 * locked door shows the key prompt with OnUseKey as its callback. An open door toggles the storey
 * between activated and lowered, switching the camera, world light, shop flag and music volume.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.Experimental.Director;

using Utility;
using Utility.Audio;
using System;

[Serializable]
public class Door
{
  [SerializeField] private Point position;
  [SerializeField] private bool isLocked;
  [SerializeField] private bool isLevelExit;

  /// <summary>
  /// Runtime-only state that serialization skips and Initialize rebuilds.
  /// </summary>
  [NonSerialized] private AdventureUI uiManager;
  [NonSerialized] private Point triggerTile;
  [NonSerialized] private LockedDoor ui;
  [NonSerialized] private GameObject doorInstance;
  [NonSerialized] private float initialMusicVolume;

  public Door()
  {
    
  }

  public Door(Point position, bool is_locked, bool is_level_exit)
  {
    this.position = position;
    this.isLocked = is_locked;
    this.isLevelExit = is_level_exit;
  }

  public void Initialize(Storey storey, Point world_offset)
  {
    uiManager = GameObject.FindObjectOfType<AdventureUI>();
    // The door's storey-local position, shifted by the storey's offset into room coordinates.
    triggerTile = position + world_offset;
    initialMusicVolume = AudioManager.Instance.GetVolume(AudioChannelID.Music);

    if (isLocked || isLevelExit)
    {
      doorInstance = (GameObject)GameObject.Instantiate(BuildingFactory.Instance.Tileset.door);
      doorInstance.transform.parent = storey.Container;
      doorInstance.transform.localPosition = new Vector3(position.x, 0.0f, position.y);

      // Closed and exit doors are triggered from the tile one row below the door.
      triggerTile.y -= 1;
    }
    else
    {
      storey.SetTileType(position.x, position.y, TileType.DOOR_OPEN);
    }
  }

  public void Update(Player player, Storey storey)
  {
    if (player.Tile == triggerTile)
    {
      if (isLocked || isLevelExit)
      {
        ui = uiManager.lockedDoor;
        ui.Initialize(player, storey, OnUseKey, true);
      }
      else
      {
        if (storey.State == Storey.StoreyState.ACTIVATED)
        {
          ActivateStoreyCamera(triggerTile);
          storey.Lower();
          GameObject.Find("WorldLight").GetComponent<Light>().intensity = 1.75f;
          // Entering moves the trigger one row lower, and leaving moves it back. Each crossing
          // therefore toggles the storey once, and standing still does not toggle it again every
          // frame.
          triggerTile.y += 1;
          player.IsInShop = false;
          AudioManager.Instance.SetVolume(AudioChannelID.Music, initialMusicVolume);
        }
        else
        {
          ActivateStoreyCamera(triggerTile);
          storey.Activate();
          GameObject.Find("WorldLight").GetComponent<Light>().intensity = 0.0f;
          triggerTile.y -= 1;
          player.IsInShop =  storey is ShopStorey ? true : false;
          AudioManager.Instance.SetVolume(AudioChannelID.Music, -20.0f);
        }
      }
    }
    else
    {
      // Stepping off the trigger tile closes any key prompt still shown.
      if (ui != null)
      {
        ui.Deactivate();
        ui = null;
      }
    }
  }

  private void ActivateStoreyCamera(Point door_tile)
  {
    Component main_camera = LevelManager.Instance.Camera;
    CameraTracking camera_tracking = main_camera.GetComponent<CameraTracking>();
    camera_tracking.ActivateStoreyCamera(door_tile);
  }

  private void OnUseKey(LockedDoor locked_door)
  {
    // Every key use costs one key, for a level exit as well as a plain locked door.
    AdventureData.Instance.Keys.Value -= 1;
    isLocked = false;

    if (isLevelExit)
    {
      // At player level 2, the demo end screen is shown instead of advancing to the next level.
      if(LevelManager.Instance.PlayerLevel == 2)
      {
        GameObject.Instantiate(Resources.Load<DemoEndScreen>("UI/Ingame/DemoEndScreen"), Vector3.zero, Quaternion.identity);
      }
      else
      {
        LevelManager.Instance.NextLevel();
        SceneManager.LoadScene("IntermissionScreen");
      }
    }
    else
    {
      SimpleAnimatorController animator_controller = doorInstance.GetComponent<SimpleAnimatorController>();
      animator_controller.StartCoroutine(OpenDoorRoutine(animator_controller, locked_door.Storey));

      // Once unlocked, the trigger returns to the door tile. The next Update then treats this as
      // an open door, because isLocked is now false.
      triggerTile.y += 1;
      locked_door.Deactivate();
      ui = null;
    }
  }

  private IEnumerator OpenDoorRoutine(SimpleAnimatorController animator_controller, Storey storey)
  {
    animator_controller.Play("adobe_door_open", 0, float.NegativeInfinity);
    yield return new WaitForSeconds(animator_controller.CurrentAnimationClip.length);

    // The tile becomes DOOR_OPEN only after waiting for the clip's length, and then the door model
    // is removed.
    storey.SetTileType(position.x, position.y, TileType.DOOR_OPEN);
    GameObject.Destroy(doorInstance);
  }
}
