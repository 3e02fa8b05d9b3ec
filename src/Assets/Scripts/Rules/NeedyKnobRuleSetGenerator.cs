/*
 * For each of the four directions, draws two random 12-LED patterns and appends each with its
 * direction, so LEDConfigurations[i] and Solutions[i] stay paired. A pattern is redrawn until it
 * differs from all patterns chosen so far.
 */
using BombGame;

namespace Assets.Scripts.Rules
{
	public class NeedyKnobRuleSetGenerator : AbstractRuleSetGenerator
	{
		/// <summary>
		/// Two rows of six.
		/// </summary>
		public static readonly int NUM_LEDS = 12;
		public static readonly int CONFIGURATIONS_PER_DIRECTION = 2;

		protected static readonly Direction[] DIRECTIONS = { Direction.Up, Direction.Down, Direction.Left, Direction.Right };

		protected override AbstractRuleSet CreateRules(bool useDefault)
		{
			NeedyKnobRuleSet rules = new NeedyKnobRuleSet();

			foreach (Direction direction in DIRECTIONS)
			{
				for (int i = 0; i < CONFIGURATIONS_PER_DIRECTION; i++)
				{
					bool[] configuration;
					// Each LED is on when rand.Next(0, 2) returns 0, an even chance. That gives
					// 4096 possible patterns, and only eight are needed, so repeats are rare.
					do
					{
						configuration = new bool[NUM_LEDS];
						for (int led = 0; led < NUM_LEDS; led++)
						{
							configuration[led] = rand.Next(0, 2) == 0;
						}
					}
					while (IsKnown(rules, configuration));

					// Entries go in DIRECTIONS order, two each: indices 0-1 are Up, 2-3 Down, 4-5
					// Left and 6-7 Right.
					rules.LEDConfigurations.Add(configuration);
					rules.Solutions.Add(direction);
				}
			}

			return rules;
		}

		/// <summary>
		/// True if the same pattern is already in use, so every pattern names one direction.
		/// </summary>
		protected bool IsKnown(NeedyKnobRuleSet rules, bool[] configuration)
		{
			foreach (bool[] known in rules.LEDConfigurations)
			{
				// Arrays compare by reference, so SequenceEqual is needed to compare the LED
				// values one by one.
				if (System.Linq.Enumerable.SequenceEqual(known, configuration))
				{
					return true;
				}
			}
			return false;
		}
	}
}
