// Stands in for the InControl plug-in: the input manager. It updates on the engine stand-in's
// EarlyUpdate once an InControlManager is enabled, and clears itself on StandIn.OnReset.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		private static readonly List<InputDevice> devices = new List<InputDevice>();
		private static readonly List<PlayerActionSet> playerActionSets = new List<PlayerActionSet>();
		private static bool isUpdating;

		public static readonly ReadOnlyCollection<InputDevice> Devices = devices.AsReadOnly();

		public static event Action<InputDevice> OnDeviceAttached;
		public static event Action<InputDevice> OnDeviceDetached;
		public static event Action<ulong, float> OnUpdate;

		public static ulong CurrentTick { get; private set; }

		static InputManager()
		{
			StandIn.OnReset += Reset;
		}

		/// <summary>
		/// Stand-in only: plugs a device in and raises OnDeviceAttached.
		/// </summary>
		public static void AttachDevice(InputDevice device)
		{
			if (devices.Contains(device))
				return;

			devices.Add(device);
			device.IsAttached = true;
			if (OnDeviceAttached != null)
				OnDeviceAttached(device);
		}

		/// <summary>
		/// Stand-in only: unplugs a device and raises OnDeviceDetached.
		/// </summary>
		public static void DetachDevice(InputDevice device)
		{
			if (!devices.Remove(device))
				return;

			device.IsAttached = false;
			if (OnDeviceDetached != null)
				OnDeviceDetached(device);
		}

		internal static void StartUpdating()
		{
			if (!isUpdating)
			{
				isUpdating = true;
				StandIn.EarlyUpdate += Update;
			}
		}

		internal static void AddPlayerActionSet(PlayerActionSet action_set)
		{
			playerActionSets.Add(action_set);
		}

		internal static void RemovePlayerActionSet(PlayerActionSet action_set)
		{
			playerActionSets.Remove(action_set);
		}

		private static void Update()
		{
			CurrentTick++;

			foreach (PlayerActionSet action_set in playerActionSets.ToArray())
			{
				action_set.Update(devices);
			}

			if (OnUpdate != null)
				OnUpdate(CurrentTick, Time.unscaledDeltaTime);
		}

		private static void Reset()
		{
			if (isUpdating)
			{
				isUpdating = false;
				StandIn.EarlyUpdate -= Update;
			}

			devices.Clear();
			playerActionSets.Clear();
			OnDeviceAttached = null;
			OnDeviceDetached = null;
			OnUpdate = null;
			CurrentTick = 0;
		}
	}
}
