/*
 * Five wire colours, numbered 0 to 4 with black first.
 */
namespace BombGame
{
	public enum WireColor
	{
		black,
		blue,
		red,
		white,
		yellow
	}
}
