/*
 * Four button colours; unlike BigButtonLEDColor, white is 2 and yellow 3.
 */
namespace BombGame
{
	public enum ButtonColor
	{
		red,
		blue,
		white,
		yellow
	}
}
