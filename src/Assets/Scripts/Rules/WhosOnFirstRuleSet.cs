using System;
using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
	/// <summary>
	/// The display word names the button to read. That button's label names its precedence list,
	/// and the right button is the one showing the first word of that list.
	/// </summary>
	public class WhosOnFirstRuleSet : AbstractRuleSet
	{
		/// <summary>
		/// Words the display can show; each appears once.
		/// </summary>
		public static List<string> DisplayWords = new List<string>()
		{
			"WAIT", "WEIGHT", "FOUR", "FOR", "FORE", "TOO", "TWO", "TO", "KNOW", "NO",
			"NOW", "RIGHT", "WRITE", "RITE", "EIGHT", "ATE", "HERE", "HEAR", "WHICH", "WITCH"
		};

		/// <summary>
		/// A module labels its six buttons from one of these lists. No word is in two lists.
		/// </summary>
		public static List<List<string>> KeypadWords = new List<List<string>>()
		{
			new List<string>() { "STOP", "GO", "HALT", "PROCEED", "PAUSE", "RESUME", "BEGIN", "END" },
			new List<string>() { "THIS", "THAT", "THESE", "THOSE", "THEN", "THAN", "THEM", "THEY" },
			new List<string>() { "MINE", "YOURS", "OURS", "HIS", "HERS", "THEIRS", "ITS", "WHOSE" }
		};

		/// <summary>
		/// Display word to the index of the button whose label is read.
		/// </summary>
		public Dictionary<string, int> displayWordToButtonIndexMap;

		/// <summary>
		/// Label to its precedence list: the words of its list, itself included.
		/// </summary>
		public Dictionary<string, List<string>> precedenceMap;

		public WhosOnFirstRuleSet()
		{
			// The buttons and the display show the words in upper case.
			displayWordToButtonIndexMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
			precedenceMap = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		}

		public bool ButtonPushed(WhosOnFirstComponent comp, int index)
		{
			// -1 while the display is blank between stages.
			if (comp.CurrentDisplayWordIndex < 0)
			{
				return false;
			}

			string displayWord = DisplayWords[comp.CurrentDisplayWordIndex];
			string label = comp.Buttons[displayWordToButtonIndexMap[displayWord]].GetText();

			foreach (string word in precedenceMap[label])
			{
				for (int i = 0; i < comp.Buttons.Length; i++)
				{
					if (string.Equals(comp.Buttons[i].GetText(), word, StringComparison.OrdinalIgnoreCase))
					{
						return index == i;
					}
				}
			}

			return false;
		}
	}
}
