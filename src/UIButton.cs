/*
 * A button graphic that, once enabled for a player, waits for one press and then runs a callback.
 * Enable switches to the enabled sprite and starts WaitForPress. WaitForPress polls either a
 * legacy Input button named buttonName plus the controller id, or an InControl action. Disable
 * stops the wait and restores the disabled sprite.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIButton : MonoBehaviour {
    public Sprite enabled;
    public Sprite disabled;
    public string buttonName;

    string playerButtonName;
    Image image;
    UnityAction onPressCallback;
    InControl.PlayerAction playerAction;

    void Awake() {
        image = GetComponent<Image>();
        image.sprite = disabled;
    }

    public void Enable(Player player, UnityAction on_press_callback, InControl.PlayerAction player_action = null) {
        // For example, buttonName "Use" with controllerId 2 gives the axis name "Use2".
        playerButtonName = buttonName + player.controllerId;
        onPressCallback = on_press_callback;
        image.sprite = enabled;

        StartCoroutine(WaitForPress());

        playerAction = player_action;
    }

    public void Disable() {
        StopAllCoroutines();

        image.sprite = disabled;
        onPressCallback = null;
    }

    IEnumerator WaitForPress() {
        // This first yield lets Enable finish assigning playerAction before it is checked. It also
        // skips the frame in which the button was enabled.
        yield return null;

        if (playerAction == null) {
            while (!Input.GetButtonDown(playerButtonName)) {
                yield return null;
            }
        }
        else {
            while (!playerAction.WasPressed) {
                yield return null;
            }
        }

        if (onPressCallback != null) {
            onPressCallback();
        }

        // Cleared after firing, so each Enable runs the callback at most once. The sprite stays
        // enabled until Disable is called.
        onPressCallback = null;
    }
}
