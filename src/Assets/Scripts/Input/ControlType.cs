namespace Assets.Scripts.Input
{
	public enum ControlType
	{
		/// <summary>
		/// Gaze is 0, the default of an unset field. Reordering renumbers any stored values.
		/// </summary>
		Gaze,
		Gamepad,
		Mouse
	}
}
