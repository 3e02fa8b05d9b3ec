/*
 * Static delegate fields for bomb-wide solved and detonated notifications, null until subscribed.
 */
namespace Events
{
	public class BombEvents
	{
		public delegate void BombSolvedEvent();
		public delegate void BombDetonatedEvent();

		public static BombSolvedEvent OnBombSolved;
		public static BombDetonatedEvent OnBombDetonated;
	}
}
