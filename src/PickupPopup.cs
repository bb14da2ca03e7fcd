/*
 * A floating prompt over a Bomb or Special pickup that lets the player take or swap it with the
 * Interact action. Initialize picks the up or switch icon, moves the prompt onto the pickup's
 * tile, turns off bomb input and waits for a press. OnDestroy turns bomb input back on.
 */
using InControl;
using UnityEngine;
using UnityEngine.UI;

public class PickupPopup : MonoBehaviour {

    public Image iconImage;
    public Sprite iconUp;
    public Sprite iconSwitch;
    public Text nameText;

    Player player;

    void OnDestroy() {
        StopAllCoroutines();

        player.TogglePlayerAction(Player.InputFlags.Bomb, true);
    }

    public void Initialize(Pickup pickup, Player player) {
        this.player = player;

        StopAllCoroutines();

        // The up icon shows when the matching slot is empty, and the switch icon when taking would
        // replace an item. Other classes only log a warning and leave input untouched.
        switch (pickup.item.itemClass.Value) {
        case ItemClass.Bomb:
            if (player.Data.Bomb.IsEmpty) {
                iconImage.sprite = iconUp;
            }
            else {
                iconImage.sprite = iconSwitch;
            }

            break;
        case ItemClass.Special:
            if (player.Data.Special.IsEmpty) {
                iconImage.sprite = iconUp;
            }
            else {
                iconImage.sprite = iconSwitch;
            }
            break;
        default:
            Debug.LogWarning("Only Bomb and Special items can be swapped");
            return;
        }

        nameText.text = pickup.item.itemName;
        // The tile's x and y map to world x and z.
        transform.position = new Vector3(pickup.Tile.x, 0, pickup.Tile.y);

        player.TogglePlayerAction(Player.InputFlags.Bomb, false);

        StartCoroutine(WaitForPress(player.PlayerActions.Interact, pickup, player));
    }

    System.Collections.IEnumerator WaitForPress(PlayerAction player_action, Pickup pickup, Player player) {
        while (!player_action.WasPressed) {
            yield return null;
        }

        if (pickup.item.Pickup(player, pickup)) {
            if (pickup != null) {
                // Waiting a frame stops the restarted WaitForPress from counting this same press
                // as WasPressed and picking up again at once. Initialize then refreshes the icon
                // for whatever is left on the tile.
                yield return null;

                Initialize(pickup, player);
            }
        }
    }
}
