/*
 * Kinds of action a StrikeSource records as causing a strike.
 */
namespace Assets.Scripts.Records
{
	public enum InteractionTypeEnum
	{
		PushButton,
		CutWire,
		Needy,
		BigButton,
		Rhythm
	}
}
