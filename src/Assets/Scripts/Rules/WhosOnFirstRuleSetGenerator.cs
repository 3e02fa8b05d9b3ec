/*
 * Generates a randomized Who's On First rule set and logs it when debug logging is on. Each
 * display word gets a random button index, and each keypad word gets its own independently
 * shuffled ordering of its group.
 */
using System.Collections.Generic;

using log4net;

namespace Assets.Scripts.Rules
{
	public class WhosOnFirstRuleSetGenerator : AbstractRuleSetGenerator
	{
		public WhosOnFirstRuleSetGenerator()
		{

		}

		protected static ILog Logger = LogManager.GetLogger("Rules.WhosOnFirst");
		public static readonly int NUM_BUTTONS = 6;

		protected override AbstractRuleSet CreateRules(bool useDefault)
		{
			WhosOnFirstRuleSet rules = new WhosOnFirstRuleSet();

			foreach (var word in WhosOnFirstRuleSet.DisplayWords)
			{
				// Next's upper bound is exclusive, so indices fall in 0 to 5.
				rules.displayWordToButtonIndexMap.Add(word, rand.Next(0, NUM_BUTTONS));
			}

			foreach (var subset in WhosOnFirstRuleSet.KeypadWords)
			{
				foreach (var word in subset)
				{
					// Each word gets a separate copy, so every word's ordering differs and
					// includes the word itself. Dictionary.Add throws if a word appears in two
					// groups.
					List<string> shuffledSubset = new List<string>(subset);
					shuffledSubset.Shuffle(rand);
					rules.precedenceMap.Add(word, shuffledSubset);
				}
			}

			// The log strings are built only when debug output would be written.
			if (Logger.IsDebugEnabled)
			{
				string mapString = string.Empty;

				foreach (var entry in rules.displayWordToButtonIndexMap)
				{
					mapString += entry.Key + ":" + entry.Value + ", ";
				}

				Logger.DebugFormat("Display Word to Button Index Map: {0}", mapString);

				foreach (var entry in rules.precedenceMap)
				{
					Logger.DebugFormat("Precedence for \"{0}\": {1}", entry.Key, string.Join(", ", entry.Value.ToArray()));
				}
			}

			return rules;
		}

	}
}
