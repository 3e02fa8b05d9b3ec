namespace Assets.Scripts.Missions
{
	public enum SpecialComponentTypeEnum
	{
		/// <summary>
		/// None is 0, the default. Appending keeps the stored numbers of the existing values.
		/// </summary>
		None,
		ALL_SOLVABLE,
		ALL_NEEDY
	}
}
