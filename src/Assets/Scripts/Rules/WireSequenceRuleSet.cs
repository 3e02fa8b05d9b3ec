using System.Collections.Generic;

using BombGame;

namespace Assets.Scripts.Rules
{
	/// <summary>
	/// For each wire colour and each occurrence of it in the sequence, the terminals that mean the
	/// wire must be cut.
	/// </summary>
	public class WireSequenceRuleSet : AbstractRuleSet
	{
		/// <summary>
		/// Colour to, per occurrence (counted from 0), the terminals (0 to NUM_PER_PAGE-1) to cut.
		/// </summary>
		public Dictionary<WireColor, List<List<int>>> CutTerminals = new Dictionary<WireColor, List<List<int>>>();

		public bool ShouldBeSnipped(WireColor color, int number, int to)
		{
			return CutTerminals.ContainsKey(color) && CutTerminals[color][number].Contains(to);
		}
	}
}
