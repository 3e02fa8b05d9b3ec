/*
 * Builds six lists of seven symbols, each drawn from a freshly shuffled copy of
 * SymbolPool.Symbols. A candidate is kept only if it shares at most three symbols with every list
 * already kept; otherwise it is redrawn.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
	public class KeypadRuleSetGenerator : AbstractRuleSetGenerator
	{
		public static readonly int NUM_LISTS = 6;
		public static readonly int SYMBOLS_PER_LIST = 7;
		public static readonly int MAX_SHARED_SYMBOLS = 3;

		protected override AbstractRuleSet CreateRules(bool useDefault)
		{
			KeypadRuleSet rules = new KeypadRuleSet();

			while (rules.SymbolLists.Count < NUM_LISTS)
			{
				List<string> candidate = new List<string>(SymbolPool.Symbols);
				candidate.Shuffle(rand);
				// Keeps the first seven shuffled symbols.
				candidate.RemoveRange(SYMBOLS_PER_LIST, candidate.Count - SYMBOLS_PER_LIST);

				// A list sharing four symbols with another could be mistaken for it.
				bool distinct = true;
				foreach (List<string> list in rules.SymbolLists)
				{
					int shared = 0;
					foreach (string symbol in candidate)
					{
						if (list.Contains(symbol))
						{
							shared++;
						}
					}
					// Example: a candidate with 4 of its 7 symbols in an earlier list is rejected.
					if (shared > MAX_SHARED_SYMBOLS)
					{
						distinct = false;
					}
				}

				if (distinct)
				{
					rules.SymbolLists.Add(candidate);
				}
			}

			return rules;
		}
	}
}
