/*
 * The three cut instructions a wire rule can give.
 */
namespace Assets.Scripts.Rules
{
	public enum CutInstruction
	{
		Cut,
		DoNotCut,
		CutIfSerialEven
	}
}
