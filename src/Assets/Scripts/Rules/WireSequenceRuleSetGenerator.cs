using System.Collections.Generic;

using BombGame;

namespace Assets.Scripts.Rules
{
	public class WireSequenceRuleSetGenerator : AbstractRuleSetGenerator
	{
		public static readonly int NUM_PAGES = 4;
		public static readonly int NUM_PER_PAGE = 3;
		public static readonly int NUM_COLOURS = 3;

		/// <summary>
		/// The module keeps NumWiresPerColour + 1 wires and adds NUM_PER_PAGE blanks per blank page:
		/// 8 + 1 + 3 fills the 4 pages of 3 exactly.
		/// </summary>
		public static readonly int NumWiresPerColour = 8;
		public static readonly int BLANK_PAGE_COUNT = 1;

		protected static readonly WireColor[] COLOURS = { WireColor.red, WireColor.blue, WireColor.black };

		protected override AbstractRuleSet CreateRules(bool useDefault)
		{
			WireSequenceRuleSet rules = new WireSequenceRuleSet();

			foreach (WireColor colour in COLOURS)
			{
				List<List<int>> occurrences = new List<List<int>>();
				for (int number = 0; number < NumWiresPerColour; number++)
				{
					// A non-empty set of terminals, so every occurrence can ask for a cut.
					int mask = rand.Next(1, 1 << NUM_PER_PAGE);
					List<int> terminals = new List<int>();
					for (int to = 0; to < NUM_PER_PAGE; to++)
					{
						if ((mask & (1 << to)) != 0)
						{
							terminals.Add(to);
						}
					}
					occurrences.Add(terminals);
				}
				rules.CutTerminals.Add(colour, occurrences);
			}

			return rules;
		}
	}
}
