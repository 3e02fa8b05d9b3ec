// Stand-in for InControl's InputControlType: the names of a device's controls (the host feeds them by name).
namespace InControl
{
	public enum InputControlType
	{
		None = 0,

		// Sticks: X/Y axes (up and right positive) and their four directions.
		LeftStickUp,
		LeftStickDown,
		LeftStickLeft,
		LeftStickRight,
		LeftStickButton,
		RightStickUp,
		RightStickDown,
		RightStickLeft,
		RightStickRight,
		RightStickButton,

		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight,

		LeftTrigger,
		RightTrigger,
		LeftBumper,
		RightBumper,

		Action1,
		Action2,
		Action3,
		Action4,

		// Touchpad (GearVR style): a tap button and two axes.
		TouchPadTap,
		TouchPadXAxis,
		TouchPadYAxis,

		Home,
		Back,
		Start,
		Select,
		System,
		Options,
		Pause,
		Menu,
		Share,
		View,

		LeftStickX,
		LeftStickY,
		RightStickX,
		RightStickY,
		DPadX,
		DPadY,
	}
}
