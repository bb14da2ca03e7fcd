/*
 * Builds one player's InControl action set: named button actions plus a two-axis direction made
 * from four directional actions. Joystick controls are always bound, and keyboard or arcade
 * buttons are added depending on the device given. When the set is tied to a real device, it
 * watches InputManager for that device detaching. A detach stays pending for its tick so that an
 * immediate reattach of the same joystick can restore it; otherwise Device is cleared and
 * OnDeviceDetached is raised. Dispose unhooks every InputManager handler the class may have added.
 */
using InControl;
using UnityEngine.Events;
using Utility.Persistence;

public class InControlPlayerActions : PlayerActionSet {
    /// <summary>
    /// Raised with the affected action set once its device has been lost for good.
    /// </summary>
    public class DetachDeviceEvent : UnityEvent<InControlPlayerActions> {}

    public Player.ID PlayerID { get; private set; }

    public PlayerAction UseBomb { get; private set; }
    public PlayerAction UseSpecial { get; private set; }
    public PlayerAction UseAbility { get; private set; }
    public PlayerAction Interact { get; private set; }
    public PlayerAction Command { get; private set; }
    public PlayerAction LeftBumper { get; private set; }
    public PlayerAction RightBumper { get; private set; }
    public PlayerTwoAxisAction Direction { get; private set; }

    public DetachDeviceEvent OnDeviceDetached { get; private set; }

    private PlayerAction directionLeft;
    private PlayerAction directionRight;
    private PlayerAction directionUp;
    private PlayerAction directionDown;

    /// <summary>
    /// Set on detach and cleared either by an attach in the same tick or by Update when it reports
    /// the loss.
    /// </summary>
    private bool detachDevice;
    /// <summary>
    /// InputManager tick on which the detach was seen; the attach handler and Update both compare
    /// against it.
    /// </summary>
    private ulong detachTick;

    public InControlPlayerActions(Player.ID player_id, InputDevice input_device) {
        OnDeviceDetached = new DetachDeviceEvent();

        UseBomb = CreatePlayerAction("Use Bomb");
        UseSpecial = CreatePlayerAction("Use Special");
        UseAbility = CreatePlayerAction("Use Abilty");
        Interact = CreatePlayerAction("Interact");
        Command = CreatePlayerAction("Command");
        LeftBumper = CreatePlayerAction("Left Bumper");
        RightBumper = CreatePlayerAction("Right Bumper");

        directionLeft = CreatePlayerAction("Direction Left");
        directionRight = CreatePlayerAction("Direction Right");
        directionUp = CreatePlayerAction("Direction Up");
        directionDown = CreatePlayerAction("Direction Down");

        // Direction combines the four actions, with left/right forming the x axis and down/up the
        // y axis.
        Direction = CreateTwoAxisPlayerAction(directionLeft, directionRight, directionUp, directionDown);

        // Joystick bindings are added for every player, whatever the device.
        SetupJoystickBindings();

        // No device means keyboard play: keys from saved settings plus arcade buttons are bound,
        // and Device stays unassigned.
        if (input_device == null || input_device == InputDevice.Null) {
            SetupKeyboardBindings();
            SetupArcadeBindings();
        } else {
            // A device InControl cannot identify gets arcade buttons on top of its joystick
            // bindings.
            if (input_device.IsUnknown) {
                SetupArcadeBindings();
            }
            
            // Assigning Device ties the set to that one device; detach is watched only in this
            // branch.
            this.Device = input_device;
            InputManager.OnDeviceDetached += HandleDeviceDetached;
        }
    }

    /// <summary>
    /// Removing a handler that was never added does nothing in C#, so all three InputManager events
    /// are unhooked whatever state the set is in.
    /// </summary>
    public void Dispose() {
        if (OnDeviceDetached != null) {
            OnDeviceDetached.RemoveAllListeners();
        }

        InputManager.OnDeviceDetached -= HandleDeviceDetached;
        InputManager.OnDeviceAttached -= HandleDeviceAttached;
        InputManager.OnUpdate -= Update;
    }

    private void SetupJoystickBindings() {
        // Joystick buttons are the same for everbody,
        // though property names are misleading.
        UseBomb.AddDefaultBinding(InControl.InputControlType.Action1);
        UseSpecial.AddDefaultBinding(InControl.InputControlType.Action3);
        UseAbility.AddDefaultBinding(InControl.InputControlType.Action4);
        // Interact shares Action1 with UseBomb, so one press fires both actions.
        Interact.AddDefaultBinding(InControl.InputControlType.Action1);
        Command.AddDefaultBinding(InControl.InputControlType.Command);
        LeftBumper.AddDefaultBinding(InControl.InputControlType.LeftBumper);
        RightBumper.AddDefaultBinding(InControl.InputControlType.RightBumper);

        // Use left stick and mirror to D-pad.
        directionLeft.AddDefaultBinding(InControl.InputControlType.LeftStickLeft);
        directionLeft.AddDefaultBinding(InControl.InputControlType.DPadLeft);
        directionRight.AddDefaultBinding(InControl.InputControlType.LeftStickRight);
        directionRight.AddDefaultBinding(InControl.InputControlType.DPadRight);
        directionUp.AddDefaultBinding(InControl.InputControlType.LeftStickUp);
        directionUp.AddDefaultBinding(InControl.InputControlType.DPadUp);
        directionDown.AddDefaultBinding(InControl.InputControlType.LeftStickDown);
        directionDown.AddDefaultBinding(InControl.InputControlType.DPadDown);
    }

    private void SetupKeyboardBindings() {
        Settings settings = PersistenceManager.Settings;

        UseBomb.AddDefaultBinding(settings.BombKey);
        UseSpecial.AddDefaultBinding(settings.SpecialKey);
        UseAbility.AddDefaultBinding(settings.AbilityKey);
        // Interact reuses the bomb key, matching the shared Action1 on joysticks.
        Interact.AddDefaultBinding(settings.BombKey);
        Command.AddDefaultBinding(InControl.Key.Escape);

        // TimerKeys index 0 drives the left bumper and index 1 the right.
        LeftBumper.AddDefaultBinding(settings.TimerKeys[0]);
        RightBumper.AddDefaultBinding(settings.TimerKeys[1]);

        // MovementKeys are read in the order up, left, down, right (indices 0 to 3).
        directionLeft.AddDefaultBinding(settings.MovementKeys[1]);
        directionRight.AddDefaultBinding(settings.MovementKeys[3]);
        directionUp.AddDefaultBinding(settings.MovementKeys[0]);
        directionDown.AddDefaultBinding(settings.MovementKeys[2]);
    }

    private void SetupArcadeBindings() {
        UseBomb.AddBinding(new ArcadeButton("Arcade Bomb"));
        UseSpecial.AddBinding(new ArcadeButton("Arcade Special"));
        UseAbility.AddBinding(new ArcadeButton("Arcade Ability"));
        Interact.AddBinding(new ArcadeButton("Arcade Interact"));
    }

    private void HandleDeviceDetached(InputDevice input_device) {
        // Every set receives this event, so only the detach of this set's own device is acted on.
        if (this.Device == input_device) {
            detachDevice = true;
            detachTick = InputManager.CurrentTick;

            // These handlers are hooked only while a detach is pending, and Update removes them
            // again.
            InputManager.OnDeviceAttached += HandleDeviceAttached;
            InputManager.OnUpdate += Update;
        }
    }

    private void HandleDeviceAttached(InputDevice input_device) {
        // Any attach in the same tick as the detach cancels the pending loss. Device is switched
        // to the new one only when both are UnityInputDevice with the same JoystickId; for
        // example, joystick 2 vanishing and reappearing in one tick keeps its player.
        if (detachTick == InputManager.CurrentTick) {
            UnityInputDevice old_device = (Device as UnityInputDevice);
            UnityInputDevice new_device = (input_device as UnityInputDevice);

            if (new_device != null &&
                old_device != null &&
                new_device.JoystickId == old_device.JoystickId) {
                Device = input_device;
            }

            detachDevice = false;
        }
    }

    /// <summary>
    /// A detach still flagged when this runs is final: Device is cleared and listeners are told.
    /// </summary>
    void Update(ulong tick, float delta_time) {
        if (detachDevice) {
            detachDevice = false;
            Device = null;
            OnDeviceDetached.Invoke(this);
        }

        // The handlers stay hooked through the detach tick itself so a same-tick attach can still
        // be seen, and are removed on the first later tick.
        if (tick != detachTick) {
            InputManager.OnDeviceAttached -= HandleDeviceAttached;
            InputManager.OnUpdate -= Update;
        }
    }
}
