// Stand-in for InControl's InputControl and TwoAxisInputControl: a control's value with one-frame WasPressed/WasReleased edges.
using System;
using UnityEngine;

namespace InControl
{
	public class InputControl
	{
		/// <summary>A control that never changes (what a null device answers with).</summary>
		public static readonly InputControl Null = new InputControl("None", InputControlType.None);

		bool wasPressed;
		bool wasReleased;

		public InputControl(string handle, InputControlType target)
		{
			Handle = handle;
			Target = target;
		}

		public string Handle { get; private set; }
		public InputControlType Target { get; private set; }

		public float Value { get; private set; }
		public float LastValue { get; private set; }
		public bool State { get; private set; }
		public bool LastState { get; private set; }

		public bool IsPressed { get { return State; } }
		public bool WasPressed { get { return wasPressed; } }
		public bool WasReleased { get { return wasReleased; } }
		public bool HasChanged { get { return Value != LastValue || State != LastState; } }

		/// <summary>True for the controls that count as buttons for AnyButton (not stick or touchpad axes).</summary>
		public bool IsButton { get { return InputDevice.IsButtonType(Target); } }

		/// <summary>Takes this frame's value; the edges hold until the next commit (one frame).</summary>
		internal void Commit(float value)
		{
			LastValue = Value;
			LastState = State;
			Value = value;
			State = value != 0f;
			wasPressed = State && !LastState;
			wasReleased = !State && LastState;
		}

		/// <summary>Takes an aggregate state (AnyButton): pressed and edges given directly.</summary>
		internal void CommitAggregate(bool pressed, bool anyWasPressed, bool anyWasReleased)
		{
			LastValue = Value;
			LastState = State;
			State = pressed;
			Value = pressed ? 1f : 0f;
			wasPressed = anyWasPressed;
			wasReleased = anyWasReleased;
		}

		internal void Clear()
		{
			Value = LastValue = 0f;
			State = LastState = false;
			wasPressed = wasReleased = false;
		}

		public override string ToString()
		{
			return string.Format("[InputControl: Handle={0}, Value={1}]", Handle, Value);
		}
	}

	/// <summary>Two axes (a stick, the D-pad, Direction) with a control for each direction.</summary>
	public class TwoAxisInputControl
	{
		public TwoAxisInputControl()
			: this(new InputControl("Left", InputControlType.None), new InputControl("Right", InputControlType.None),
			       new InputControl("Up", InputControlType.None), new InputControl("Down", InputControlType.None))
		{
		}

		internal TwoAxisInputControl(InputControl left, InputControl right, InputControl up, InputControl down)
		{
			Left = left;
			Right = right;
			Up = up;
			Down = down;
		}

		public float X { get; private set; }
		public float Y { get; private set; }
		public Vector2 Value { get { return new Vector2(X, Y); } }
		public Vector2 LastValue { get; private set; }

		public InputControl Left { get; private set; }
		public InputControl Right { get; private set; }
		public InputControl Up { get; private set; }
		public InputControl Down { get; private set; }

		public bool State { get { return X != 0f || Y != 0f; } }
		public bool LastState { get { return LastValue.x != 0f || LastValue.y != 0f; } }
		public bool IsPressed { get { return State; } }
		public bool WasPressed { get { return State && !LastState; } }
		public bool WasReleased { get { return !State && LastState; } }
		public bool HasChanged { get { return X != LastValue.x || Y != LastValue.y; } }

		/// <summary>Takes this frame's axes (up and right positive) and commits the four directions.</summary>
		internal void Commit(float x, float y)
		{
			LastValue = new Vector2(X, Y);
			X = x;
			Y = y;
			Left.Commit(Math.Max(0f, -x));
			Right.Commit(Math.Max(0f, x));
			Up.Commit(Math.Max(0f, y));
			Down.Commit(Math.Max(0f, -y));
		}

		internal void Clear()
		{
			X = Y = 0f;
			LastValue = Vector2.zero;
			Left.Clear();
			Right.Clear();
			Up.Clear();
			Down.Clear();
		}
	}
}
