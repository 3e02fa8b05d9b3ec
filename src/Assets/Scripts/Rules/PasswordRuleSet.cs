using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
	/// <summary>
	/// The possible passwords, all of the same length. The spinners offer the password's letters
	/// among decoys chosen so that no other word of the list can be spelled.
	/// </summary>
	public class PasswordRuleSet : AbstractRuleSet
	{
		public static readonly int LETTERS_PER_POSITION = 6;

		protected static readonly string ALPHABET = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

		public List<string> Words = new List<string>();

		public string GetWord()
		{
			return Words[UnityEngine.Random.Range(0, Words.Count)];
		}

		/// <summary>
		/// One shuffled list of letters per position of word.
		/// </summary>
		public List<List<char>> GetCharacterValues(string word)
		{
			// Every other word gets one position, where it differs from word, whose letter is
			// kept off the spinners.
			List<HashSet<char>> excluded = new List<HashSet<char>>();
			for (int i = 0; i < word.Length; i++)
			{
				excluded.Add(new HashSet<char>());
			}
			foreach (string other in Words)
			{
				if (other == word)
				{
					continue;
				}
				List<int> differing = new List<int>();
				for (int i = 0; i < word.Length; i++)
				{
					if (other[i] != word[i])
					{
						differing.Add(i);
					}
				}
				int position = differing[UnityEngine.Random.Range(0, differing.Count)];
				excluded[position].Add(other[position]);
			}

			List<List<char>> values = new List<List<char>>();
			for (int i = 0; i < word.Length; i++)
			{
				List<char> decoys = new List<char>();
				foreach (char c in ALPHABET)
				{
					if (c != word[i] && !excluded[i].Contains(c))
					{
						decoys.Add(c);
					}
				}
				decoys.Shuffle();

				List<char> letters = new List<char>();
				letters.Add(word[i]);
				for (int j = 0; j < decoys.Count && letters.Count < LETTERS_PER_POSITION; j++)
				{
					letters.Add(decoys[j]);
				}
				letters.Shuffle();
				values.Add(letters);
			}

			return values;
		}
	}
}
