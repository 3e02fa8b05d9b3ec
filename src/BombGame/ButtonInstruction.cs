namespace BombGame
{
	/// <summary>
	/// The big button's label: each name in upper case is written on the button.
	/// </summary>
	public enum ButtonInstruction
	{
		Press,
		Hold,
		Abort,
		Detonate
	}
}
