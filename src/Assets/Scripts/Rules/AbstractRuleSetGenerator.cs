namespace Assets.Scripts.Rules
{
	/// <summary>
	/// Builds one rule set from a seed. The same seed always gives the same rules, as long as a
	/// fresh generator is used each time (a generator may keep state between calls).
	/// </summary>
	public abstract class AbstractRuleSetGenerator
	{
		protected System.Random rand;

		public AbstractRuleSet GenerateRuleSet(int seed)
		{
			rand = new System.Random(seed);
			return CreateRules(seed == RuleManager.DEFAULT_SEED);
		}

		protected abstract AbstractRuleSet CreateRules(bool useDefault);
	}
}
