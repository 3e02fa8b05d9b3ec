using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
	/// <summary>
	/// The frequencies the Morse module can tune to (ascending, shown as "3.{f} MHz") and the word
	/// that belongs to each.
	/// </summary>
	public class MorseCodeRuleSet : AbstractRuleSet
	{
		public List<int> ValidFrequencies = new List<int>();

		/// <summary>
		/// Frequency to its word: lower-case letters and digits only.
		/// </summary>
		public Dictionary<int, string> WordDict = new Dictionary<int, string>();
	}
}
