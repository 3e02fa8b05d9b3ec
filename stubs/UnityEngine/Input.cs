// Stand-in for the engine's Input: keys, mouse buttons and position, read from the host's feed. A
// change fed between frames is seen from the next frame on; GetKeyDown/Up hold for that frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		static readonly List<KeyValuePair<KeyCode, bool>> fed = new List<KeyValuePair<KeyCode, bool>>();
		internal static Vector3 mousePositionFed;

		internal static void Feed(KeyCode key, bool pressed) { fed.Add(new KeyValuePair<KeyCode, bool>(key, pressed)); }

		/// <summary>Applies the fed changes: one press and one release per key per frame, the rest wait.</summary>
		internal static void BeginFrame()
		{
			down.Clear();
			up.Clear();
			mousePosition = mousePositionFed;
			List<KeyValuePair<KeyCode, bool>> later = new List<KeyValuePair<KeyCode, bool>>();
			foreach (KeyValuePair<KeyCode, bool> change in fed)
			{
				if (down.Contains(change.Key) || up.Contains(change.Key)) { later.Add(change); continue; }
				if (change.Value && held.Add(change.Key)) down.Add(change.Key);
				else if (!change.Value && held.Remove(change.Key)) up.Add(change.Key);
			}
			fed.Clear();
			fed.AddRange(later);
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); fed.Clear();
			mousePositionFed = Vector3.zero;
			mousePosition = Vector3.zero;
		}

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }

		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }

		/// <summary>Virtual buttons and axes of the engine's input settings: none are defined here.</summary>
		public static bool GetButton(string buttonName) { return false; }
		/// <summary>
		/// Every name gives false or 0 in this stub, even one not set up; Unity throws an
		/// ArgumentException for a button or axis name that is not defined in the input settings.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }

		public static void ResetInputAxes()
		{
			down.Clear();
			up.Clear();
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9,
		Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5,
		Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
	}
}
