// Stands in for the InControl plug-in: the sources an action reads its value from.
using System;
using System.IO;
using System.Linq;

namespace InControl
{
	public enum BindingSourceType
	{
		KeyBindingSource,
		DeviceBindingSource,
		UnknownDeviceBindingSource
	}

	public abstract class BindingSource
	{
		public abstract string Name { get; }
		public abstract string DeviceName { get; }
		public abstract BindingSourceType BindingSourceType { get; }

		public abstract bool Equals(BindingSource other);
		public abstract bool GetState(InputDevice inputDevice);
		public abstract float GetValue(InputDevice inputDevice);

		// Bindings are never saved here; the hooks exist for sources that override them.
		internal virtual void Load(BinaryReader reader)
		{
		}

		internal virtual void Save(BinaryWriter writer)
		{
		}
	}

	/// <summary>
	/// A key combination: on while every key of it is held. Reads the keyboard whatever the device.
	/// </summary>
	public class KeyBindingSource : BindingSource
	{
		private readonly KeyInfo[] keys;

		public KeyBindingSource(params Key[] keys)
		{
			this.keys = Array.ConvertAll(keys, key => Array.Find(KeyInfo.KeyList, key_info => key_info.Key == key));
		}

		public override string Name
		{
			get { return string.Join(" + ", this.keys.Select(key_info => key_info.Name)); }
		}

		public override string DeviceName
		{
			get { return "Keyboard"; }
		}

		public override BindingSourceType BindingSourceType
		{
			get { return BindingSourceType.KeyBindingSource; }
		}

		public override bool Equals(BindingSource other)
		{
			KeyBindingSource key_binding = other as KeyBindingSource;
			return key_binding != null && this.keys.SequenceEqual(key_binding.keys);
		}

		public override bool GetState(InputDevice inputDevice)
		{
			return this.keys.Length > 0 && this.keys.All(key_info => key_info.IsPressed);
		}

		public override float GetValue(InputDevice inputDevice)
		{
			return GetState(inputDevice) ? 1f : 0f;
		}
	}

	/// <summary>
	/// A control of the device the action set reads.
	/// </summary>
	public class DeviceBindingSource : BindingSource
	{
		private readonly InputControlType control;

		public DeviceBindingSource(InputControlType control)
		{
			this.control = control;
		}

		public override string Name
		{
			get { return this.control.ToString(); }
		}

		public override string DeviceName
		{
			get { return "Controller"; }
		}

		public override BindingSourceType BindingSourceType
		{
			get { return BindingSourceType.DeviceBindingSource; }
		}

		public override bool Equals(BindingSource other)
		{
			DeviceBindingSource device_binding = other as DeviceBindingSource;
			return device_binding != null && device_binding.control == this.control;
		}

		public override bool GetState(InputDevice inputDevice)
		{
			return inputDevice != null && inputDevice.GetState(this.control);
		}

		public override float GetValue(InputDevice inputDevice)
		{
			return GetState(inputDevice) ? 1f : 0f;
		}
	}
}
