/*
 * Shows a door prompt in screen space near a player, or centred for a boss door, and reports a
 * button press back through a callback. Initialize places and reveals the prompt. It shows either
 * the no-key state or the key or boss state, with that state's button enabled. Deactivate hides
 * the prompt and clears the stored player, storey and callback.
 */
using UnityEngine;
using UnityEngine.Events;

public class LockedDoor : MonoBehaviour {
    public GameObject hasKey;
    public GameObject hasNoKey;
    public GameObject bossDoor;
    public UIButton button;
    public UIButton buttonBos;
    public float offsetY = 75f;

    public Player Player { get; private set; }
    public Storey Storey { get; private set; }

    private UnityAction<LockedDoor> callback;
    RectTransform rectTransform;

    void Start() {
        // Initialize uses this cached RectTransform, so Start must run before it; Start also hides
        // the prompt until Initialize is called.
        rectTransform = transform as RectTransform;
        gameObject.SetActive(false);
    }

    public void Initialize(Player player, Storey storey, UnityAction<LockedDoor> callback, bool requires_key = true, bool is_boss_door = false) {
        Vector3 target_position;
        if (is_boss_door) {
            // Boss doors sit at the screen centre. Other doors follow the player's screen point,
            // raised by offsetY.
            target_position = new Vector3(Screen.width / 2, Screen.height / 2);
        }
        else {
            target_position = Camera.main.WorldToScreenPoint(player.transform.position);
            target_position.y += offsetY;
        }

        rectTransform.anchoredPosition = target_position;

        gameObject.SetActive(true);

        if (requires_key) {
            // With no keys, only the no-key graphic shows. The method returns before it stores
            // anything or enables a button, so no press can reach the callback.
            if (AdventureData.Instance.Keys == 0) {
                hasKey.SetActive(false);
                hasNoKey.SetActive(true);
                bossDoor.SetActive(false);

                return;
            }
        }

        Player = player;
        Storey = storey;
        this.callback = callback;

        hasKey.SetActive(!is_boss_door);
        hasNoKey.SetActive(false);

        bossDoor.SetActive(is_boss_door);

        // Both buttons listen on the player's UseAbility action and route the press to
        // OnButtonPress, which passes this door to the callback.
        if (is_boss_door) {
            buttonBos.Enable(player, OnButtonPress, player.PlayerActions.UseAbility);
        }
        else {
            button.Enable(player, OnButtonPress, player.PlayerActions.UseAbility);
        }
    }

    public void Deactivate() {
        StopAllCoroutines();
        gameObject.SetActive(false);

        Player = null;
        Storey = null;
        callback = null;
    }

    void OnButtonPress() {
        if (callback != null) {
            callback(this);
        }
    }
}
