namespace Assets.Scripts.Missions
{
	public enum TutorialTypeEnum
	{
		/// <summary>
		/// None is 0, the default of an unset field. Reordering renumbers the others.
		/// </summary>
		None,
		Controls,
		GameOverview
	}
}
