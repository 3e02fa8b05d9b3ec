// Stand-in for InControl's InputDevice: a gamepad's controls, Direction, AnyButton and Vibrate; InputDevice.Null never changes.
using System;
using System.Collections.Generic;

namespace InControl
{
	public class InputDevice
	{
		static readonly InputControlType[] allTypes = (InputControlType[])Enum.GetValues(typeof(InputControlType));

		/// <summary>The device that is active while none is attached; its controls never change.</summary>
		public static readonly InputDevice Null = new InputDevice("NullInputDevice"); // after allTypes, which it needs

		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

		public InputDevice(string name)
		{
			Name = name;
			Meta = "";
			// Every InputControlType except None gets a control here, so GetControl in this stub
			// returns InputControl.Null only for None or a value outside the enum. In InControl, a
			// device built by name starts with no controls and holds only those its profile adds,
			// and any other type reads as InputControl.Null.
			foreach (InputControlType type in allTypes)
			{
				if (type == InputControlType.None) continue;
				controls[type] = new InputControl(type.ToString(), type);
			}
			LeftStick = new TwoAxisInputControl(controls[InputControlType.LeftStickLeft], controls[InputControlType.LeftStickRight],
				controls[InputControlType.LeftStickUp], controls[InputControlType.LeftStickDown]);
			RightStick = new TwoAxisInputControl(controls[InputControlType.RightStickLeft], controls[InputControlType.RightStickRight],
				controls[InputControlType.RightStickUp], controls[InputControlType.RightStickDown]);
			DPad = new TwoAxisInputControl(controls[InputControlType.DPadLeft], controls[InputControlType.DPadRight],
				controls[InputControlType.DPadUp], controls[InputControlType.DPadDown]);
			Direction = new TwoAxisInputControl();
			AnyButton = new InputControl("AnyButton", InputControlType.None);
		}

		public string Name { get; protected set; }
		public string Meta { get; protected set; }
		public virtual bool IsSupportedOnThisPlatform { get { return true; } }

		/// <summary>Game time of the last change of any control.</summary>
		public float LastChangeTime { get; private set; }

		public InputControl GetControl(InputControlType controlType)
		{
			InputControl control;
			return controls.TryGetValue(controlType, out control) ? control : InputControl.Null;
		}

		public InputControl Action1 { get { return controls[InputControlType.Action1]; } }
		public InputControl Action2 { get { return controls[InputControlType.Action2]; } }
		public InputControl Action3 { get { return controls[InputControlType.Action3]; } }
		public InputControl Action4 { get { return controls[InputControlType.Action4]; } }
		public InputControl LeftBumper { get { return controls[InputControlType.LeftBumper]; } }
		public InputControl RightBumper { get { return controls[InputControlType.RightBumper]; } }
		public InputControl LeftTrigger { get { return controls[InputControlType.LeftTrigger]; } }
		public InputControl RightTrigger { get { return controls[InputControlType.RightTrigger]; } }
		public InputControl LeftStickButton { get { return controls[InputControlType.LeftStickButton]; } }
		public InputControl RightStickButton { get { return controls[InputControlType.RightStickButton]; } }
		public InputControl DPadUp { get { return controls[InputControlType.DPadUp]; } }
		public InputControl DPadDown { get { return controls[InputControlType.DPadDown]; } }
		public InputControl DPadLeft { get { return controls[InputControlType.DPadLeft]; } }
		public InputControl DPadRight { get { return controls[InputControlType.DPadRight]; } }

		public TwoAxisInputControl LeftStick { get; private set; }
		public TwoAxisInputControl RightStick { get; private set; }
		public TwoAxisInputControl DPad { get; private set; }

		/// <summary>The D-pad when it is pushed, else the left stick.</summary>
		public TwoAxisInputControl Direction { get; private set; }

		/// <summary>Pressed while any button is held; WasPressed/WasReleased when any button's edge is.</summary>
		public InputControl AnyButton { get; private set; }

		public bool MenuWasPressed
		{
			get
			{
				return GetControl(InputControlType.Start).WasPressed || GetControl(InputControlType.Back).WasPressed
					|| GetControl(InputControlType.Select).WasPressed || GetControl(InputControlType.Menu).WasPressed
					|| GetControl(InputControlType.Options).WasPressed || GetControl(InputControlType.Pause).WasPressed;
			}
		}

		/// <summary>Last rumble asked for (stand-in only: there is no motor).</summary>
		public float VibrationLeft { get; private set; }
		public float VibrationRight { get; private set; }

		public void Vibrate(float intensity) { Vibrate(intensity, intensity); }

		public void Vibrate(float leftMotor, float rightMotor)
		{
			VibrationLeft = leftMotor;
			VibrationRight = rightMotor;
		}

		/// <summary>Buttons for AnyButton: everything but the stick, D-pad axis and touchpad axes.</summary>
		internal static bool IsButtonType(InputControlType type)
		{
			switch (type)
			{
				case InputControlType.None:
				case InputControlType.LeftStickUp:
				case InputControlType.LeftStickDown:
				case InputControlType.LeftStickLeft:
				case InputControlType.LeftStickRight:
				case InputControlType.RightStickUp:
				case InputControlType.RightStickDown:
				case InputControlType.RightStickLeft:
				case InputControlType.RightStickRight:
				case InputControlType.LeftStickX:
				case InputControlType.LeftStickY:
				case InputControlType.RightStickX:
				case InputControlType.RightStickY:
				case InputControlType.DPadX:
				case InputControlType.DPadY:
				case InputControlType.TouchPadXAxis:
				case InputControlType.TouchPadYAxis:
					return false;
				default:
					return true;
			}
		}

		static bool IsAxisPart(InputControlType type)
		{
			return type != InputControlType.LeftStickButton && type != InputControlType.RightStickButton
				&& (type.ToString().StartsWith("LeftStick", StringComparison.Ordinal)
					|| type.ToString().StartsWith("RightStick", StringComparison.Ordinal)
					|| type.ToString().StartsWith("DPad", StringComparison.Ordinal));
		}

		static float Clamp(float v) { return v < -1f ? -1f : (v > 1f ? 1f : v); }

		/// <summary>One frame: takes the raw fed values (by control) and updates every control and aggregate.</summary>
		internal void Commit(Dictionary<InputControlType, float> raw, float time)
		{
			Func<InputControlType, float> r = t => { float v; return raw.TryGetValue(t, out v) ? v : 0f; };

			foreach (KeyValuePair<InputControlType, InputControl> pair in controls)
			{
				if (IsAxisPart(pair.Key)) continue;
				pair.Value.Commit(r(pair.Key));
			}

			CommitPair(LeftStick, InputControlType.LeftStickX, InputControlType.LeftStickY,
				Clamp(r(InputControlType.LeftStickX) + r(InputControlType.LeftStickRight) - r(InputControlType.LeftStickLeft)),
				Clamp(r(InputControlType.LeftStickY) + r(InputControlType.LeftStickUp) - r(InputControlType.LeftStickDown)));
			CommitPair(RightStick, InputControlType.RightStickX, InputControlType.RightStickY,
				Clamp(r(InputControlType.RightStickX) + r(InputControlType.RightStickRight) - r(InputControlType.RightStickLeft)),
				Clamp(r(InputControlType.RightStickY) + r(InputControlType.RightStickUp) - r(InputControlType.RightStickDown)));
			CommitPair(DPad, InputControlType.DPadX, InputControlType.DPadY,
				Clamp(r(InputControlType.DPadX) + r(InputControlType.DPadRight) - r(InputControlType.DPadLeft)),
				Clamp(r(InputControlType.DPadY) + r(InputControlType.DPadUp) - r(InputControlType.DPadDown)));

			if (DPad.State) Direction.Commit(DPad.X, DPad.Y);
			else Direction.Commit(LeftStick.X, LeftStick.Y);

			bool anyPressed = false, anyWasPressed = false, anyWasReleased = false, anyChanged = false;
			foreach (InputControl control in controls.Values)
			{
				if (control.HasChanged) anyChanged = true;
				if (!control.IsButton) continue;
				anyPressed |= control.IsPressed;
				anyWasPressed |= control.WasPressed;
				anyWasReleased |= control.WasReleased;
			}
			AnyButton.CommitAggregate(anyPressed, anyWasPressed, anyWasReleased);
			if (anyChanged) LastChangeTime = time;
		}

		void CommitPair(TwoAxisInputControl pair, InputControlType xType, InputControlType yType, float x, float y)
		{
			controls[xType].Commit(x);
			controls[yType].Commit(y);
			pair.Commit(x, y);
		}

		/// <summary>Back to rest: no control held, no edge, no rumble.</summary>
		internal void Clear()
		{
			foreach (InputControl control in controls.Values) control.Clear();
			LeftStick.Clear();
			RightStick.Clear();
			DPad.Clear();
			Direction.Clear();
			AnyButton.Clear();
			VibrationLeft = VibrationRight = 0f;
			LastChangeTime = 0f;
		}

		public override string ToString() { return Name; }
	}
}
