/*
 * Picks twelve of the 21 frequencies from 500 to 600 in steps of 5 at random, sorts them
 * ascending, and pairs each with a different word drawn from a shuffled copy of the word list.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
	public class MorseCodeRuleSetGenerator : AbstractRuleSetGenerator
	{
		public static readonly int NUM_FREQUENCIES = 12;
		public static readonly int MIN_FREQUENCY = 500;
		public static readonly int MAX_FREQUENCY = 600;
		public static readonly int FREQUENCY_STEP = 5;

		protected static readonly string[] WORDS =
		{
			"relay", "signal", "static", "pulse", "radio", "tower", "orbit", "comet",
			"delta", "ember", "frost", "glyph", "haven", "ivory", "jolly", "karma",
			"lunar", "mango", "nerve", "oasis", "prism", "quilt", "rover", "sonar"
		};

		protected override AbstractRuleSet CreateRules(bool useDefault)
		{
			MorseCodeRuleSet rules = new MorseCodeRuleSet();

			List<int> frequencies = new List<int>();
			for (int f = MIN_FREQUENCY; f <= MAX_FREQUENCY; f += FREQUENCY_STEP)
			{
				frequencies.Add(f);
			}
			// Shuffling before trimming makes the twelve kept values a random subset. Sorting
			// afterwards restores ascending order for ValidFrequencies.
			frequencies.Shuffle(rand);
			frequencies.RemoveRange(NUM_FREQUENCIES, frequencies.Count - NUM_FREQUENCIES);
			frequencies.Sort();

			List<string> words = new List<string>(WORDS);
			words.Shuffle(rand);

			// WORDS holds 24 distinct words and only the first twelve of the shuffled copy are
			// used, so no two frequencies share a word.
			for (int i = 0; i < frequencies.Count; i++)
			{
				rules.ValidFrequencies.Add(frequencies[i]);
				rules.WordDict.Add(frequencies[i], words[i]);
			}

			return rules;
		}
	}
}
