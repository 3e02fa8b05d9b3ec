// Stand-in for InControl's InputManager: devices, ActiveDevice (InputDevice.Null when none), fed by the host and applied in the input phase.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		const string GamepadName = "Virtual Gamepad";
		const string GamepadMeta = "Gamepad fed by the host";

		static readonly List<InputDevice> devices = new List<InputDevice>();
		static readonly Dictionary<InputControlType, float> raw = new Dictionary<InputControlType, float>();
		static readonly List<KeyValuePair<InputControlType, float>> fed = new List<KeyValuePair<InputControlType, float>>();
		static InputDevice gamepad;
		static InputDevice activeDevice = InputDevice.Null;

		static InputManager()
		{
			Devices = new ReadOnlyCollection<InputDevice>(devices);
			Platform = RuntimeInformation.OSDescription.ToUpperInvariant();
			EngineHost.InputPhase += ApplyFrame;
			EngineHost.ResetPhase += Reset;
		}

		public static event Action<InputDevice> OnDeviceAttached;
#pragma warning disable 67, 414 // the virtual gamepad is never unplugged
		public static event Action<InputDevice> OnDeviceDetached;
#pragma warning restore 67, 414
		public static event Action<InputDevice> OnActiveDeviceChanged;

		/// <summary>The device the player used last; InputDevice.Null (never null) while none is attached.</summary>
		public static InputDevice ActiveDevice
		{
			get { return activeDevice ?? InputDevice.Null; }
			set { SetActiveDevice(value ?? InputDevice.Null); }
		}

		public static ReadOnlyCollection<InputDevice> Devices { get; private set; }

		public static string Platform { get; private set; }

		public static bool EnableXInput { get; set; }

		/// <summary>
		/// The host's feed: presses (pressed=true) or releases a control by its InputControlType name.
		/// An analog control (trigger, stick or touchpad axis) is 1 while pressed; a leading '-' (as in
		/// "-TouchPadXAxis") makes it -1. The first feed attaches the virtual gamepad and makes it active.
		/// </summary>
		internal static void HostFeed(string controlName, bool pressed)
		{
			if (controlName == null) throw new ArgumentNullException("controlName");
			string name = controlName.Trim();
			float sign = 1f;
			if (name.StartsWith("-", StringComparison.Ordinal))
			{
				sign = -1f;
				name = name.Substring(1);
			}
			InputControlType type;
			if (!Enum.TryParse(name, true, out type) || type == InputControlType.None || !Enum.IsDefined(typeof(InputControlType), type))
				throw new ArgumentException("Unknown InControl control '" + controlName + "'.", "controlName");

			AttachGamepad();
			fed.Add(new KeyValuePair<InputControlType, float>(type, pressed ? sign : 0f));
		}

		static void AttachGamepad()
		{
			if (gamepad != null) return;
			gamepad = new FedDevice();
			devices.Add(gamepad);
			if (OnDeviceAttached != null) OnDeviceAttached(gamepad);
			SetActiveDevice(gamepad);
		}

		static void SetActiveDevice(InputDevice device)
		{
			if (activeDevice == device) return;
			activeDevice = device;
			if (OnActiveDeviceChanged != null) OnActiveDeviceChanged(device);
		}

		/// <summary>The engine's input phase: at most one press and one release per control; the rest wait a frame.</summary>
		static void ApplyFrame()
		{
			if (gamepad == null) return;
			HashSet<InputControlType> changed = new HashSet<InputControlType>();
			List<KeyValuePair<InputControlType, float>> later = new List<KeyValuePair<InputControlType, float>>();
			foreach (KeyValuePair<InputControlType, float> change in fed)
			{
				if (changed.Contains(change.Key)) { later.Add(change); continue; }
				float current;
				raw.TryGetValue(change.Key, out current);
				if (current == change.Value) continue;
				raw[change.Key] = change.Value;
				changed.Add(change.Key);
			}
			fed.Clear();
			fed.AddRange(later);
			gamepad.Commit(raw, Time.time);
		}

		/// <summary>EngineHost.Reset: no device, nothing held or fed, no listeners.</summary>
		static void Reset()
		{
			devices.Clear();
			raw.Clear();
			fed.Clear();
			gamepad = null;
			activeDevice = InputDevice.Null;
			InputDevice.Null.Clear();
			OnDeviceAttached = null;
			OnDeviceDetached = null;
			OnActiveDeviceChanged = null;
			EnableXInput = false;
		}

		sealed class FedDevice : InputDevice
		{
			public FedDevice() : base(GamepadName) { Meta = GamepadMeta; }
		}
	}
}
