/*
 * Lists four big button LED colours, numbered 0 to 3 in declared order.
 */
namespace BombGame
{
	public enum BigButtonLEDColor
	{
		Red,
		Blue,
		Yellow,
		White
	}
}
