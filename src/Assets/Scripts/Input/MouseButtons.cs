namespace Assets.Scripts.Input
{
	public enum MouseButtons
	{
		/// <summary>
		/// Left 0, Right 1, Middle 2: the same indices Unity's Input.GetMouseButton takes.
		/// </summary>
		Left,
		Right,
		Middle
	}
}
