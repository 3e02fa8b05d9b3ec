/*
 * Keeps a random 24 of the 30 upper-case words and stores them in ordinal order as the password
 * list.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
	public class PasswordRuleSetGenerator : AbstractRuleSetGenerator
	{
		public static readonly int NUM_WORDS = 24;

		/// <summary>
		/// Five letters each, one per spinner, in upper case as the spinners show them.
		/// </summary>
		protected static readonly string[] WORDS =
		{
			"ANGLE", "BLAZE", "CABIN", "DRIFT", "EAGER", "FABLE", "GLOVE", "HONEY", "IGLOO", "JUMBO",
			"KNACK", "LEMON", "MOTEL", "NOBLE", "OCEAN", "PIANO", "QUEST", "RIVER", "SALAD", "TIGER",
			"ULTRA", "VIVID", "WALTZ", "YACHT", "ZEBRA", "CHALK", "FLINT", "GRAPE", "MEDAL", "SPOON"
		};

		protected override AbstractRuleSet CreateRules(bool useDefault)
		{
			PasswordRuleSet rules = new PasswordRuleSet();

			List<string> words = new List<string>(WORDS);
			words.Shuffle(rand);
			// RemoveRange(24, 30 - 24) drops the last six words of the shuffled list.
			words.RemoveRange(NUM_WORDS, words.Count - NUM_WORDS);
			// Ordinal order does not depend on culture. With plain A-Z words it is alphabetical.
			words.Sort(string.CompareOrdinal);
			rules.Words = words;

			return rules;
		}
	}
}
