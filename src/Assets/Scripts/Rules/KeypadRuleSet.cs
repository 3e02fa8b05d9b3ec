using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
	/// <summary>
	/// Ordered lists of keypad symbols. A keypad shows four symbols of one list, and they must be
	/// pushed in that list's order. Two lists share at most three symbols, so the four shown
	/// always name a single list.
	/// </summary>
	public class KeypadRuleSet : AbstractRuleSet
	{
		public List<List<string>> SymbolLists = new List<List<string>>();

		public int GetPListIndex()
		{
			return UnityEngine.Random.Range(0, SymbolLists.Count);
		}

		/// <summary>
		/// count different symbols of the list, in random order.
		/// </summary>
		public List<string> GetSymbols(int pListIndex, int count)
		{
			List<string> symbols = new List<string>(SymbolLists[pListIndex]);
			symbols.Shuffle();
			symbols.RemoveRange(count, symbols.Count - count);
			return symbols;
		}

		/// <summary>
		/// True if the pushed button's symbol comes first in the list among the buttons not yet
		/// down.
		/// </summary>
		public bool ButtonPushed(int pListIndex, int index, KeypadButton[] buttons)
		{
			List<string> list = SymbolLists[pListIndex];
			int pushedPosition = list.IndexOf(buttons[index].GetText());

			for (int i = 0; i < buttons.Length; i++)
			{
				if (i != index && !buttons[i].IsStayingDown && list.IndexOf(buttons[i].GetText()) < pushedPosition)
				{
					return false;
				}
			}

			return true;
		}
	}
}
