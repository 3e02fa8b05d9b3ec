/*
 * Four directions plus None, which is 0 and so the default value.
 */
namespace BombGame
{
	public enum Direction
	{
		None,
		Up,
		Down,
		Left,
		Right
	}
}
