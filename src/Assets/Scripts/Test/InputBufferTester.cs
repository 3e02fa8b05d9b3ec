using System.Text;
using UnityEngine;

namespace Assets.Scripts.Test
{
	using Input = UnityEngine.Input;

	/// <summary>
	/// Logs per-frame button state after a deliberately long frame, to show whether presses made
	/// during a stall are buffered or lost.
	/// </summary>
	public class InputBufferTester : MonoBehaviour
	{
		/// <summary>
		/// Static so InputCube reads the same input source as this tester.
		/// </summary>
		public static bool useInControl = false;

		protected bool isTestActive = false;
		protected StringBuilder log;
		protected int numFramesNoInput = 0;

		protected bool shouldDoLongFrame = false;
		protected bool resetInputAxesAfterLongFrame = true;

		private void Update()
		{
			if (isTestActive)
			{

				// The long frame runs at the start of a test frame, before input is read, so
				// presses made during the stall show up in the same frame's log line.
				if (shouldDoLongFrame)
				{
					DoLongFrame();
					shouldDoLongFrame = false;

					// With this on, the log shows what survives Input.ResetInputAxes after the
					// stall.
					if (resetInputAxesAfterLongFrame)
					{
						log.AppendLine(Time.realtimeSinceStartup + ": ResetInputAxes()");
						Input.ResetInputAxes();
					}
				}

				// We're testing, log results!

				float time = Time.realtimeSinceStartup;

				bool down = false;
				bool pressed = false;
				bool release = false;

				if (useInControl)
				{
					down = InControl.InputManager.ActiveDevice.Action1.WasPressed;
					pressed = InControl.InputManager.ActiveDevice.Action1.IsPressed;
					release = InControl.InputManager.ActiveDevice.Action1.WasReleased;
				}
				else
				{
					string buttonName = "testButton1";

					down = Input.GetButtonDown(buttonName);
					pressed = Input.GetButton(buttonName);
					release = Input.GetButtonUp(buttonName);
				}

				// Each line is the time followed by three digits: down, held, released. For
				// example "12.5: 110" is a press that started this frame.
				log.Append(time + ": ");

				log.Append(down ? "1" : "0");
				log.Append(pressed ? "1" : "0");
				log.Append(release ? "1" : "0");

				log.Append("\n");

				// Track number of frames without any button input to know when to end.
				if (!down && !pressed && !release)
				{
					numFramesNoInput++;
					// Needs 11 frames in a row with no button activity, so the test cannot end
					// while the button is held.
					if (numFramesNoInput > 10)
					{
						// We've probably run out of input, end the test.
						EndTest();
					}
				}
				else
				{
					// Reset the count
					numFramesNoInput = 0;
				}
			}
			else
			{
				// Test isn't active, check for trigger to start.

				if (Input.GetButtonDown("testButton2"))
				{
					StartTest();
				}
			}
		}

		[ContextMenu("Start Test")]
		protected void StartTest()
		{
			// Green marks a running test and grey a finished one.
			renderer.material.color = Color.green;

			float time = Time.realtimeSinceStartup;

			isTestActive = true;

			// Since we're not interested in doing something at app start time, we'll
			// start the test off with a long frame.
			shouldDoLongFrame = true;

			numFramesNoInput = 0;

			log = new StringBuilder();
			log.AppendLine(string.Format("Test started: {0} ({1})", time, useInControl ? "InControl" : "Unity"));
		}

		protected void EndTest()
		{
			float time = Time.realtimeSinceStartup;

			isTestActive = false;

			log.AppendLine("Test complete: " + time);

			// Dump log to debug
			Debug.Log(log);

			renderer.material.color = Color.grey;
		}

		protected void DoLongFrame()
		{
			// Max value for int is 2147483647, which required about 6 seconds to run
			// in my testing. 1 billion should be enough. ;-)
			for (int i = 0; i < 1000000000; i++)
			{
				int temp = i + 2;
				int temp2 = temp + 1;
				temp = temp2 - 1;
			}

			float time = Time.realtimeSinceStartup;

			log.AppendLine("Long frame completed: " + time);
		}
	}
}
