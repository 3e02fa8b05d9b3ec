/*
 * Enumerates the two kinds an achievement can be: OneTime or StatProgress.
 */
namespace Assets.Scripts.Stats
{
	public enum AchievementType
	{
		OneTime,
		StatProgress
	}
}
