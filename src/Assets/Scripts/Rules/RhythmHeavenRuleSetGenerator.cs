namespace Assets.Scripts.Rules
{
	public class RhythmHeavenRuleSetGenerator : AbstractRuleSetGenerator
	{
		public static readonly int MIN_THRESHOLD = 2;
		public static readonly int MAX_THRESHOLD = 4;
		public static readonly int MAX_EXTRA_PARTS = 3;

		protected override AbstractRuleSet CreateRules(bool useDefault)
		{
			RhythmHeavenRuleSet rules = new RhythmHeavenRuleSet();

			rules.WireThreshold = rand.Next(MIN_THRESHOLD, MAX_THRESHOLD + 1);
			rules.FuseThreshold = rand.Next(MIN_THRESHOLD, MAX_THRESHOLD + 1);
			rules.SwitchThreshold = rand.Next(MIN_THRESHOLD, MAX_THRESHOLD + 1);
			rules.KnobThreshold = rand.Next(MIN_THRESHOLD, MAX_THRESHOLD + 1);

			// The module's run holds DontCutNumber parts: Threshold of the chosen type and the rest
			// of other types, at most Threshold - 1 of each so only the chosen type reaches its
			// threshold. With every threshold at least 2 the others give at least 3 parts.
			rules.WireDontCutNumber = rules.WireThreshold + rand.Next(1, MAX_EXTRA_PARTS + 1);
			rules.FuseDontCutNumber = rules.FuseThreshold + rand.Next(1, MAX_EXTRA_PARTS + 1);
			rules.SwitchDontCutNumber = rules.SwitchThreshold + rand.Next(1, MAX_EXTRA_PARTS + 1);
			rules.KnobDontCutNumber = rules.KnobThreshold + rand.Next(1, MAX_EXTRA_PARTS + 1);

			return rules;
		}
	}
}
