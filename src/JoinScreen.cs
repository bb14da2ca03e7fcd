/*
 * Runs the battle join screen. One JoinActionSet per connected device, or one for the keyboard
 * when none is connected, tracks whether that player has pressed submit and tints the matching
 * "playerN" image. Submit and cancel events adjust joinedPlayerCount, and CheckPlayers starts or
 * aborts a countdown based on who has joined. When the countdown finishes, each submitted set
 * registers its player ID and device with GameManager and InControlSingleton. Every set is then
 * disposed and the battle settings panel replaces this screen. A device attached mid-screen
 * reclaims a disconnected slot by joystick ID, reuses any detached slot, or takes a new one up to
 * four.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using InControl;
using Utility.Audio;

public class JoinScreen : MonoBehaviour
{
    /// <summary>
    /// Per-slot join state. Submit and Cancel are bound to Space and Escape for the keyboard (null
    /// device), or to Action1 and Action2 for a controller, and changes are reported through
    /// onSubmit and onCancel.
    /// </summary>
    private class JoinActionSet : PlayerActionSet
    {
        public PlayerAction submit;
        public PlayerAction cancel;
        public bool isSubmitted;

        public UnityEngine.Events.UnityEvent onSubmit;
        public UnityEngine.Events.UnityEvent onCancel;

        private Image playerImage;
        private bool isDetached;

        public JoinActionSet(InputDevice input_device, int id)
        {
            Device = input_device;
            submit = CreatePlayerAction("Submit");
            cancel = CreatePlayerAction("Cancel");

            if (input_device == null)
            {
                submit.AddDefaultBinding(Key.Space);
                cancel.AddDefaultBinding(Key.Escape);
            }
            else
            {
                submit.AddDefaultBinding(InputControlType.Action1);
                cancel.AddDefaultBinding(InputControlType.Action2);
            }

            isSubmitted = false;

            onSubmit = new UnityEngine.Events.UnityEvent ();
            onCancel = new UnityEngine.Events.UnityEvent();

            // Slot index id maps to the scene object "player{id+1}", so slot 0 uses "player1";
            // that object must exist.
            playerImage = GameObject.Find("player" + (id + 1).ToString()).GetComponent<Image>();
            
            // Opaque black marks a slot whose player has not joined.
            playerImage.color = new Color(0f, 0f, 0f, 1f);

            // after changing the sprite, the material needs to be instantiated to preserve the atlas aspect, otherwise it will mix colors undesirably
            playerImage.material = UnityEngine.Object.Instantiate(playerImage.material);
            // The colour row is the slot index, set on this slot's own material copy.
            playerImage.material.SetInt("_ColorRow", id);

            // Removed again in Dispose.
            InputManager.OnDeviceDetached += OnDeviceDetached;
        }

        public void Update()
        {
            // The detach callback only sets a flag, and the faded tint is applied here. The flag
            // clears after one frame, but the tint stays until the slot submits or is reattached.
            if(isDetached)
            {
                playerImage.color = new Color(0f, 0f, 0f, 0.25f);

                isDetached = false;
            }
            else if(submit.WasPressed && !isSubmitted)
            {
                playerImage.color = Color.white;

                isSubmitted = true;

                onSubmit.Invoke();
            }
            else if(cancel.WasPressed && isSubmitted)
            {
                playerImage.color = new Color(0f, 0f, 0f, 1f);

                isSubmitted = false;

                onCancel.Invoke();
            }  
        }

        /// <summary>
        /// A joined player whose device disconnects is un-joined, and onCancel keeps the screen's
        /// count in step.
        /// </summary>
        void OnDeviceDetached(InputDevice input_device)
        {
            if (Device == input_device)
            {
                bool was_submitted = isSubmitted;

                playerImage.color = new Color(0f, 0f, 0f, 1f);

                isSubmitted = false;
                
                isDetached = true;

                if (was_submitted)
                    onCancel.Invoke();
            }
        }

        // This method was created to save the device controller information when a player temporary disconnects from or tracked while we are at the Battle Join screen
        public bool ReattachDevice(InputDevice input_device)
        {
            // Joystick ID matching applies only to UnityInputDevice instances; anything else falls
            // through to AttachDevice.
            if (Device != null && !Device.IsAttached)
            {
                var device = Device as UnityInputDevice;
                var new_device = input_device as UnityInputDevice;

                if (device != null && new_device != null && device.JoystickId == new_device.JoystickId)
                {
                    isDetached = false;

                    Device = input_device;

                    playerImage.color = new Color(0f, 0f, 0f, 1f);

                    return true;
                }
            }

            return false;
        }

        public bool AttachDevice(InputDevice input_device)
        {
            // Any slot whose device is disconnected accepts the new device, whichever controller
            // it was. A slot with a null Device (the keyboard) is never replaced here.
            if (Device != null && !Device.IsAttached)
            {
                Device = input_device;

                playerImage.color = new Color(0f, 0f, 0f, 1f);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Unsubscribes from the static InputManager event so the set no longer receives detach
        /// callbacks.
        /// </summary>
        public void Dispose()
        {
            onSubmit.RemoveAllListeners();
            onCancel.RemoveAllListeners();

            InputManager.OnDeviceDetached -= OnDeviceDetached;
        }
    }
    
    public bool countdownStarted;
	/// <summary>
	/// Number of slots currently submitted; it changes only through the slot events.
	/// </summary>
	private int joinedPlayerCount;
    public int countDownTime;

	private Text countdown;

    private List<JoinActionSet> playerJoinActionTable;
    
    private GameMenu gameMenu;

    void Awake()
    {
        gameMenu = GameObject.Find("MainMenu").GetComponent<GameMenu>();

		countdown = GameObject.Find ("Countdown").GetComponent<Text>();
	}

    protected IEnumerator Start()
    {
        // Waits one frame before reading InputManager.Devices.
        yield return null;

		countdown.text = "Waiting for players";

        // Capacity 4 is the slot limit that OnDeviceAttached checks before adding.
        playerJoinActionTable = new List<JoinActionSet>(4);

        for (int i = 0; i < InputManager.Devices.Count; i++)
        {
            OnDeviceAttached(InputManager.Devices[i]);
        }

        // With no controllers, a keyboard slot is created by passing a null device.
        if (playerJoinActionTable.Count == 0)
        {
            OnDeviceAttached(null);
        }

        InputManager.OnDeviceAttached += OnDeviceAttached;
	}

    void Update()
    {
        for(int a = 0; a < playerJoinActionTable.Count; ++a)
        {
            playerJoinActionTable[a].Update();
        }
    }

    private void OnPlayerSubmit()
    {
        joinedPlayerCount++;

        CheckPlayers();

        AudioManager.Instance.Play(AudioTrigger.UI_SUBMIT);
    }

    private void OnPlayerCancel()
    {
        joinedPlayerCount--;

        CheckPlayers();

        AudioManager.Instance.Play(AudioTrigger.UI_CANCEL);
    }

	/// <summary>
	/// The countdown starts when the only slot has joined, or when at least two players have
	/// joined; three slots with one joined does not start it. Falling below aborts it, and
	/// StopAllCoroutines ends CountDownStart.
	/// </summary>
	private void CheckPlayers()
	{
        if ((playerJoinActionTable.Count == 1 && joinedPlayerCount == 1) || joinedPlayerCount > 1)
		{
			if (!countdownStarted)
			{
				countdownStarted = !countdownStarted;
				StartCoroutine (CountDownStart ());
			}
		} 
		else if (countdownStarted)
		{
			countdownStarted = !countdownStarted;
			countdown.text = "Waiting for players";
			StopAllCoroutines ();
		}
	}

	private IEnumerator CountDownStart()
	{
		var seconds = 0;

		// Ticks once per second. With countDownTime 5, the text runs from "Starting in 4" to
		// "Starting in 0" and five countdown sounds play.
		while ((countDownTime - seconds) > 0)
		{
			var timer = 0f;

			while(timer < 1f)
			{
				yield return 0;
				timer += Time.deltaTime;
			}

			seconds++;

			countdown.text = "Starting in " + (countDownTime - seconds);
            AudioManager.Instance.Play(AudioTrigger.UI_COUNTDOWN);
		}

        // Any later run counts from 3 seconds.
        countDownTime = 3;
        seconds = 0;

        countdown.text = string.Empty;

        AudioManager.Instance.Play(AudioTrigger.MISC_WHISTLE);

        // No new slots are created once the countdown ends.
        InputManager.OnDeviceAttached -= OnDeviceAttached;

        for (int a = 0; a < playerJoinActionTable.Count; a++)
		{
            var join_action = playerJoinActionTable[a];

            if (join_action.isSubmitted)
            {
                // Slot index a maps to Player.ID value a + 1, so the first slot becomes ID 1.
                var id = (Player.ID)Enum.ToObject(typeof(Player.ID), a + 1);

                GameManager.Instance.TogglePlayer(id);

                InControlSingleton.Instance.AddPlayerActions(id, join_action.Device);
            }

            join_action.Dispose();
        }
		
		ExitJoinScreen ();
	}

    void OnDeviceAttached(InputDevice input_device)
    {
        // Only UnityInputDevice controllers and the null keyboard placeholder get slots; other
        // device types are ignored.
        if (input_device is UnityInputDevice || input_device == null /* accounts for a device null, so we can set up the keyboard player */)
        {
            int a;

            for (a = 0; a < playerJoinActionTable.Count; a++)
            {
                if (playerJoinActionTable[a].ReattachDevice(input_device))
                    return;
            }

            for (a = 0; a < playerJoinActionTable.Count; a++)
            {
                if (playerJoinActionTable[a].AttachDevice(input_device))
                    return;
            }

            // After both loops, a equals the slot count, so it serves as both the capacity check
            // and the new slot's index.
            if (a < playerJoinActionTable.Capacity)
            {
                var new_join_action = new JoinActionSet(input_device, a);

                new_join_action.onSubmit.AddListener(OnPlayerSubmit);
                new_join_action.onCancel.AddListener(OnPlayerCancel);

                playerJoinActionTable.Add(new_join_action);
            }
        }
    }

	/// <summary>
	/// Hands off to GameMenu's battle settings panel and deactivates this screen.
	/// </summary>
	private void ExitJoinScreen()
	{
		gameMenu.battleSettings.SetActive (true);

        gameObject.SetActive (false);
	}
}
