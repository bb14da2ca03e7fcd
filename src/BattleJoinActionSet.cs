/*
 * Binds one input device to a battle join slot through an InControl action set that has only a
 * submit action and a cancel action. Initialize first attaches the device, then creates both
 * actions: Space and Escape for the keyboard (passed as null), or gamepad Action1 and Action2 for
 * any other device. It also subscribes to InputManager's detach event. AttachDevice tries to claim
 * a free set first, then to reclaim a set whose device has gone, and raises onDeviceAttached on
 * either success. Dispose raises onDeviceDetached, clears both events and unsubscribes.
 */
using UnityEngine;
using UnityEngine.Events;
using InControl;

public class BattleJoinActionSet : PlayerActionSet
{
	public PlayerAction submit;
	public PlayerAction cancel;
	public UnityEvent onDeviceAttached;
	public UnityEvent onDeviceDetached;

	public BattleJoinActionSet() : base()
	{
		onDeviceAttached = new UnityEvent();
		onDeviceDetached = new UnityEvent();
	}

	public bool Initialize(InputDevice input_device)
	{
		if (AttachDevice(input_device))
		{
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

			InputManager.OnDeviceDetached += OnDeviceDetached;

			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Called by Initialize for a fresh set and by BattleJoinPage for sets that already exist, so a
	/// device can land back in a set that already has actions.
	/// </summary>
	public bool AttachDevice(InputDevice input_device)
	{
		if (AttachDeviceInternal(input_device) || ReattachDeviceInternal(input_device))
		{
			onDeviceAttached.Invoke();
			return true;
		}

		return false;
	}

	public void Dispose()
	{
		// Raised before the listeners are cleared, so current listeners still hear that the set is
		// going away.
		onDeviceDetached.Invoke();
		onDeviceAttached.RemoveAllListeners();
		onDeviceDetached.RemoveAllListeners();
		InputManager.OnDeviceDetached -= OnDeviceDetached;
	}

	private bool AttachDeviceInternal(InputDevice input_device)
	{
		// The keyboard (null) is always there. It takes InputDevice.Null, the device of P1's
		// keyboard actions, so the set no longer counts as free.
		if ((input_device == null || input_device.IsAttached) && Device == null)
		{
			Device = input_device ?? InputDevice.Null;
			return true;
		}

		return false;
	}

	private bool ReattachDeviceInternal(InputDevice input_device)
	{
		// A set can be reclaimed only when the device it holds is no longer attached and the
		// offered device is a UnityInputDevice with the same JoystickId; the new device object
		// then replaces the old one in this set.
		if (Device.IsAttached == false)
		{
			UnityInputDevice unity_input_device = Device as UnityInputDevice;
			UnityInputDevice new_unity_input_device = input_device as UnityInputDevice;
			if (unity_input_device != null && new_unity_input_device != null && unity_input_device.JoystickId == new_unity_input_device.JoystickId)
			{
				Device = input_device;
				return true;
			}
		}

		return false;
	}

	private void OnDeviceDetached(InputDevice input_device)
	{
		// Detach events for every device arrive here, so the set reacts only when the detached
		// device is the one it holds.
		if (Device == input_device)
		{
			onDeviceDetached.Invoke();
		}
	}
}
