/*
 * Lazily creates one InControl manager object that survives scene loads, and holds each player's
 * InControlPlayerActions keyed by Player.ID. On creation, and again after every scene load, it
 * swaps the scene's StandaloneInputModule for InControlUIInputModule so UI navigation reads
 * InControl input. Player 1 gets a default action set on first request; other players need
 * AddPlayerActions with a device.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class InControlSingleton {
    /// <summary>
    /// Component placed on the manager object that turns SceneManager.sceneLoaded into a
    /// UnityEvent. It subscribes in Awake and unsubscribes in OnDestroy.
    /// </summary>
    public class LevelLoadedListener : MonoBehaviour {
        public UnityEvent OnLevelLoaded { get; private set; }

        private void Awake() {
            OnLevelLoaded = new UnityEvent();
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnDestroy() {
            OnLevelLoaded.RemoveAllListeners();
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode load_scene_mode) {
            OnLevelLoaded.Invoke();
        }
    }

	private static InControlSingleton instance;
    private InControl.InControlManager inControlManager;

    private InControlSingleton() {
        Initialize();
    }

    public static InControlSingleton Instance {
        get {
            // Creating the instance runs Initialize, so the first read of Instance builds the
            // manager object.
            if (instance == null) {
                instance = new InControlSingleton();
            } 
            return instance;
        }
    }

    public bool IsInitialized { get; private set; }
    public Dictionary<Player.ID, InControlPlayerActions> PlayerActionsTable { get; private set; }

    // Matches Player.ID to InControlPlayActions. The default player to receive an input device is Player 1.
    // Players 2-4 have to be added manually using AddPlayerActions(Player.ID, InputDevice);
    public bool GetPlayerActions(Player.ID player_id, out InControlPlayerActions player_actions) {
        if (PlayerActionsTable == null) {
            PlayerActionsTable = new Dictionary<Player.ID, InControlPlayerActions>();
        }

        // A missing P1 entry is filled with a keyboard-and-arcade set built with InputDevice.Null.
        // For any other player, a missing entry returns false with null.
        if (PlayerActionsTable.TryGetValue(player_id, out player_actions)) {
            return true;
        }
        
        if (player_id == Player.ID.P1) {
            player_actions = new InControlPlayerActions(player_id, InControl.InputDevice.Null);
            PlayerActionsTable.Add(player_id, player_actions);
            return true;
        }

        player_actions = null;
        return false;
    }

    public void AddPlayerActions(Player.ID player_id, InControl.InputDevice input_device) {
        if (PlayerActionsTable == null) {
            PlayerActionsTable = new Dictionary<Player.ID, InControlPlayerActions>();
        }

        // Remove then Add replaces any existing entry for the player instead of throwing on a
        // duplicate key.
        PlayerActionsTable.Remove(player_id);
        PlayerActionsTable.Add(player_id, new InControlPlayerActions(player_id, input_device));
    }

    public void RemovePlayerActions(Player.ID player_id) {
        if (PlayerActionsTable != null) {
            PlayerActionsTable.Remove(player_id);
        }
    }

    public void ClearAllPlayerActions() {
        if (PlayerActionsTable != null) {
            // Each set is disposed before the table is emptied, so its InputManager handlers are
            // unhooked.
            foreach (InControlPlayerActions player_actions in PlayerActionsTable.Values) {
                player_actions.Dispose();
            }
            PlayerActionsTable.Clear();
        }
    }

    private void Initialize() {
        // Uses the Resources prefab at InControl/Manager when one is found, and otherwise a bare
        // GameObject with a default InControlManager.
        InControl.InControlManager in_control_manager = Resources.Load<InControl.InControlManager>("InControl/Manager");
           
        if (in_control_manager == null) {
            inControlManager = new GameObject().AddComponent<InControl.InControlManager>();
        } else {
            inControlManager = GameObject.Instantiate(in_control_manager);
        }

        inControlManager.gameObject.name = "InControlManager";
        inControlManager.gameObject.AddComponent<LevelLoadedListener>().OnLevelLoaded.AddListener(OnLevelLoaded);
        // Kept across scene loads, which also keeps the listener forwarding later loads to
        // OnLevelLoaded.
        GameObject.DontDestroyOnLoad(inControlManager.gameObject);

        // The scene already open at creation gets no later sceneLoaded call from this listener, so
        // it is processed here directly.
        OnLevelLoaded();
        IsInitialized = true;
    }

    private void OnLevelLoaded() {
        // Runs only when LevelManager reports runtime. InControlUIInputModule is added only if it
        // is absent, so repeated loads don't stack modules.
        if (LevelManager.Instance.IsRuntime) {
            EventSystem event_system = EventSystem.current;
            if (event_system != null) {
                StandaloneInputModule standalone_input = event_system.GetComponent<StandaloneInputModule>();
                InControlUIInputModule in_control_input = event_system.GetComponent<InControlUIInputModule>();

                if (standalone_input != null) {
                    GameObject.Destroy(standalone_input);
                }

                if (in_control_input == null) {
                    event_system.gameObject.AddComponent<InControlUIInputModule>();
                }
            }
        }
    }
}
