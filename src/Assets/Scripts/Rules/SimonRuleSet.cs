using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
	/// <summary>
	/// Maps each flashed colour to the colour to press (0 red, 1 blue, 2 green, 3 yellow). The map
	/// depends on whether the serial has a vowel and on the strike count; counts beyond the last
	/// map use the last one.
	/// </summary>
	public class SimonRuleSet : AbstractRuleSet
	{
		/// <summary>
		/// Indexed by strike count.
		/// </summary>
		public List<int[]> VowelMaps = new List<int[]>();
		public List<int[]> NoVowelMaps = new List<int[]>();

		/// <summary>
		/// serial may be null (no serial plate); that counts as no vowel.
		/// </summary>
		public int[] GetSolutionMap(SerialNumber serial, int numStrikes)
		{
			List<int[]> maps = (serial != null && serial.HasVowel()) ? VowelMaps : NoVowelMaps;
			return maps[System.Math.Min(numStrikes, maps.Count - 1)];
		}
	}
}
