namespace Assets.Scripts.Rules
{
	/// <summary>
	/// Common base of the rule sets a generator builds and RuleManager holds.
	/// </summary>
	public abstract class AbstractRuleSet
	{
	}
}
