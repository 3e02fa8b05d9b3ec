/*
 * Lights the object's renderer in Color while one button state holds, and grey otherwise, checked
 * every frame. InputBufferTester.useInControl picks the source: InControl's Action1 to Action4
 * chosen by ButtonNum, or Unity's named button "testButton" + ButtonNum.
 */
using UnityEngine;

namespace Assets.Scripts.Test
{
	using Input = UnityEngine.Input;

	public class InputCube : MonoBehaviour
	{
		public InputEventEnum InputEvent;
		public Color Color;
		public int ButtonNum;

		public enum InputEventEnum
		{
			Down,
			Pressed,
			Released
		}

		private void Update()
		{
			bool down = false;
			bool pressed = false;
			bool release = false;

			if (InputBufferTester.useInControl)
			{
				// Action1 is the fallback, so in InControl mode a ButtonNum outside 1 to 4 reads
				// Action1.
				InControl.InputControl button = InControl.InputManager.ActiveDevice.Action1;

				switch (ButtonNum)
				{
					case 1:
						button = InControl.InputManager.ActiveDevice.Action1;
						break;
					case 2:
						button = InControl.InputManager.ActiveDevice.Action2;
						break;
					case 3:
						button = InControl.InputManager.ActiveDevice.Action3;
						break;
					case 4:
						button = InControl.InputManager.ActiveDevice.Action4;
						break;
				}

				down = button.WasPressed;
				pressed = button.IsPressed;
				release = button.WasReleased;
			}
			else
			{
				string buttonName = "testButton" + ButtonNum;

				down = Input.GetButtonDown(buttonName);
				pressed = Input.GetButton(buttonName);
				release = Input.GetButtonUp(buttonName);
			}

			// Down and Released are true only on the frame the state changes, so those cubes flash
			// for one frame, while a Pressed cube stays lit for as long as the button is held.
			switch (InputEvent)
			{
				case InputEventEnum.Down:
					renderer.material.color = down ? Color : Color.grey;
					break;
				case InputEventEnum.Pressed:
					renderer.material.color = pressed ? Color : Color.grey;
					break;
				case InputEventEnum.Released:
					renderer.material.color = release ? Color : Color.grey;
					break;
			} 
		}
	}
}
