namespace Assets.Scripts.DossierMenu
{
	/// <summary>
	/// The only value, 0, is also the default of an unset field.
	/// </summary>
	public enum MenuPageEnum
	{
		SetupMenu
	}
}
