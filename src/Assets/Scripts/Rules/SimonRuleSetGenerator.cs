using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
	public class SimonRuleSetGenerator : AbstractRuleSetGenerator
	{
		public static readonly int NUM_COLORS = 4;

		/// <summary>
		/// One map for 0, 1 and 2 or more strikes.
		/// </summary>
		public static readonly int NUM_STRIKE_MAPS = 3;

		protected override AbstractRuleSet CreateRules(bool useDefault)
		{
			SimonRuleSet rules = new SimonRuleSet();

			for (int i = 0; i < NUM_STRIKE_MAPS; i++)
			{
				rules.VowelMaps.Add(CreateMap());
				rules.NoVowelMaps.Add(CreateMap());
			}

			return rules;
		}

		/// <summary>
		/// A shuffle of the colours, so no two flashes ask for the same press.
		/// </summary>
		protected int[] CreateMap()
		{
			int[] map = new int[NUM_COLORS];
			for (int i = 0; i < NUM_COLORS; i++)
			{
				map[i] = i;
			}
			map.Shuffle(rand);
			return map;
		}
	}
}
