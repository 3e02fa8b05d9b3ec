namespace Assets.Scripts.Input
{
	/// <summary>
	/// Which side of a two-faced holdable faces the player.
	/// </summary>
	public enum FaceEnum
	{
		Front,
		Rear
	}
}
