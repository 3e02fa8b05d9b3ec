#region Using Statements
using InControl;
using UnityEngine;

#endregion

namespace InControl
{    
	// If you'd like to debug this profile, but don't have a physical touchpad, use this!
	[AutoDiscover]
	public class TouchpadEmulatorProfile : UnityInputDeviceProfile
	{
		public TouchpadEmulatorProfile()
		{
		
			Name = "TouchpadEmulatorProfile";
			Meta = "Use a mouse to emulate the GearVR touchpad";
		
			// an empty supported platforms array makes InControl assume the profile is supported everywhere, so a fake platform is added to prevent that
			SupportedPlatforms = new [] { "IfSupportedPlatformsIsEmptyThenInControlWillDefaultToAssumeThisProfileIsSupportedSoWeAddAFakePlatformToPreventThat" };
			
			// A sensitivity of 1 with dead zones of 0 and 1 passes mouse input through unscaled
			// and unclipped.
			Sensitivity = 1.0f;
			LowerDeadZone = 0.0f;
			UpperDeadZone = 1.0f;
			
			ButtonMappings = new[] {
				new InputControlMapping { 
					// A left mouse click acts as a touchpad tap, and Backspace acts as the back
					// button.
					Handle = "Touchpad Tap",
                	Target = InputControlType.TouchPadTap,
                	Source = MouseButton0
				},
				new InputControlMapping { 
					Handle = "Touchpad Back Button",
                	Target = InputControlType.Back,
                	Source = KeyCodeButton(KeyCode.Backspace)
				},
			};
			
			AnalogMappings = new[] {			
				new InputControlMapping {
                	Handle = "Touchpad X-Axis",
                	Target = InputControlType.TouchPadXAxis,
                	Source = MouseXAxis,
                	Raw = true
 				},
				new InputControlMapping {
                	Handle = "Touchpad Y-Axis",
                	Target = InputControlType.TouchPadYAxis,
                	Source = MouseYAxis,
                	Raw = true
 				},
			};
			
			
			
		}
	}
}
