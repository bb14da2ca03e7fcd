/*
 * Toggles a disguise. The first Use hides the player's sprites, disables the collider and inputs,
 * places a camouflage tile prefab on the player's tile and overrides that tile as blocked. The
 * next Use reverses each of these steps. While the disguise is on, manaCost is zero, so switching
 * back costs nothing; the cost saved in OnEnable is restored afterwards. Use returns the new
 * toggle state, so turning the disguise off reports false.
 */
using UnityEngine;

public class Camouflage : SpecialItem
{
    public GameObject[] indestructibles;
    private GameObject camouflage;
    private SpriteRenderer[] playerSprites;
    /// <summary>
    /// Holds the configured mana cost while manaCost is zeroed during the disguise.
    /// </summary>
    private int toggleManaCost;
    /// <summary>
    /// Saved so the tile override is removed from the same tile on which it was set.
    /// </summary>
    private Point camouflageTile;
    public bool IsToggled { get; private set; }

    private void OnEnable()
    {
        IsToggled = false;
        // Snapshot of the inspector cost. It must be taken before any Use zeroes manaCost.
        toggleManaCost = manaCost;
    }

    public override bool Use(Player player)
    {
        // Gathered on every call, so both branches of the toggle work on the current set of
        // sprites.
        playerSprites = player.GetComponentsInChildren<SpriteRenderer>();
        if (!IsToggled)
        {
            player.GetComponent<BoxCollider>().enabled = false;
            player.DisableMovement(Player.InputFlags.Bomb | Player.InputFlags.Ability | Player.InputFlags.Movement, false);
            GameObject prefab = LevelManager.Instance.Tileset.GetTilePrefab(TileType.CAMOUFLAGE);
            camouflageTile = player.Tile;
            camouflage = (GameObject)Instantiate(prefab);
            TileGridBehaviour TGB = camouflage.GetComponent<TileGridBehaviour>();
            if (TGB != null)
            {
                TGB.Initialize(LevelManager.Instance.CurrentRoom, camouflageTile);
            }
            Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.CAMOUFLAGE_ACTIVATE);
            // Marks the player's tile as blocked until the second Use removes the override.
            LevelManager.Instance.CurrentRoom.OverrideTileType(camouflageTile, TileType.BLOCKED);
            manaCost = 0;
            IsToggled = true;
        }
        else
        {
            Utility.Audio.AudioManager.Instance.Play(Utility.Audio.AudioTrigger.CAMOUFLAGE_DEACTIVATE);
            LevelManager.Instance.CurrentRoom.RemoveOverrideTileType(camouflageTile);
            player.GetComponent<BoxCollider>().enabled = true;
            player.ReactivateMovement(Player.InputFlags.All);
            Destroy(camouflage);
            manaCost = toggleManaCost;
            IsToggled = false;
        }

        // Sprites are visible only while the toggle is off.
        for (int i = 0; i < playerSprites.Length; i++)
        {
            playerSprites[i].enabled = !IsToggled;
        }
        
        return IsToggled;
    }

    public Point GetDirection(Player player)
    {
        // Maps the movement direction to a grid step: LEFT gives (-1, 0), TOP gives +y and BOTTOM
        // gives -y. RIGHT and any other value fall through to (1, 0).
        switch (player.MovementDirection)
        {
            case Location.LEFT:
                return new Point(-1, 0);
            case Location.TOP:
                return new Point(0, 1);
            case Location.BOTTOM:
                return new Point(0, -1);
            default:
                break;
        }

        return new Point(1, 0);
    }
}
