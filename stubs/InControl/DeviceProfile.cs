// Stand-in for InControl's device profiles (UnityInputDeviceProfile, InputControlMapping, sources, AutoDiscover): mappings only, nothing to match.
using System;
using UnityEngine;

namespace InControl
{
	/// <summary>Marks a profile the library would find by reflection.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class AutoDiscoverAttribute : Attribute { }

	/// <summary>Where a mapped control reads its value.</summary>
	public interface InputControlSource
	{
		float GetValue(InputDevice inputDevice);
		bool GetState(InputDevice inputDevice);
	}

	public sealed class UnityMouseButtonSource : InputControlSource
	{
		readonly int buttonId;
		public UnityMouseButtonSource(int buttonId) { this.buttonId = buttonId; }
		public float GetValue(InputDevice inputDevice) { return GetState(inputDevice) ? 1f : 0f; }
		public bool GetState(InputDevice inputDevice) { return Input.GetMouseButton(buttonId); }
	}

	public sealed class UnityKeyCodeSource : InputControlSource
	{
		readonly KeyCode[] keyCodeList;
		public UnityKeyCodeSource(params KeyCode[] keyCodeList) { this.keyCodeList = keyCodeList; }
		public float GetValue(InputDevice inputDevice) { return GetState(inputDevice) ? 1f : 0f; }
		public bool GetState(InputDevice inputDevice)
		{
			foreach (KeyCode key in keyCodeList)
				if (Input.GetKey(key)) return true;
			return false;
		}
	}

	public sealed class UnityMouseAxisSource : InputControlSource
	{
		readonly string mouseAxisQuery;
		public UnityMouseAxisSource(string axis) { mouseAxisQuery = "mouse " + axis; }
		public float GetValue(InputDevice inputDevice) { return Input.GetAxisRaw(mouseAxisQuery); }
		public bool GetState(InputDevice inputDevice) { return GetValue(inputDevice) != 0f; }
	}

	/// <summary>One control of a profile: where it reads (Source) and which control it feeds (Target).</summary>
	public class InputControlMapping
	{
		public string Handle;
		public InputControlType Target;
		public InputControlSource Source;
		/// <summary>Pass the value through without dead zones or smoothing.</summary>
		public bool Raw;
		public bool Invert;
		public float Scale = 1f;

		/// <summary>The source's value as the target sees it (scaled, inverted if asked).</summary>
		public float MapValue(float value)
		{
			value *= Scale;
			return Invert ? -value : value;
		}
	}

	public class UnityInputDeviceProfile
	{
		public UnityInputDeviceProfile()
		{
			Name = "";
			Meta = "";
			SupportedPlatforms = new string[0];
			JoystickNames = new string[0];
			Sensitivity = 1f;
			LowerDeadZone = 0.2f;
			UpperDeadZone = 0.9f;
			ButtonMappings = new InputControlMapping[0];
			AnalogMappings = new InputControlMapping[0];
		}

		public string Name { get; protected set; }
		public string Meta { get; protected set; }
		public string[] SupportedPlatforms { get; protected set; }
		public string[] JoystickNames { get; protected set; }
		public float Sensitivity { get; protected set; }
		public float LowerDeadZone { get; protected set; }
		public float UpperDeadZone { get; protected set; }
		public InputControlMapping[] ButtonMappings { get; protected set; }
		public InputControlMapping[] AnalogMappings { get; protected set; }

		/// <summary>An empty platform list means every platform; otherwise one entry must occur in InputManager.Platform.</summary>
		public bool IsSupportedOnThisPlatform
		{
			get
			{
				if (SupportedPlatforms == null || SupportedPlatforms.Length == 0) return true;
				foreach (string platform in SupportedPlatforms)
					if (InputManager.Platform.Contains(platform.ToUpperInvariant())) return true;
				return false;
			}
		}

		protected static InputControlSource MouseButton0 = new UnityMouseButtonSource(0);
		protected static InputControlSource MouseButton1 = new UnityMouseButtonSource(1);
		protected static InputControlSource MouseButton2 = new UnityMouseButtonSource(2);
		protected static InputControlSource MouseXAxis = new UnityMouseAxisSource("x");
		protected static InputControlSource MouseYAxis = new UnityMouseAxisSource("y");

		protected static InputControlSource KeyCodeButton(params KeyCode[] keyCodeList)
		{
			return new UnityKeyCodeSource(keyCodeList);
		}
	}
}
