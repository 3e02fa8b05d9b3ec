/*
 * Fills a ButtonRuleSet from the seeded rand. It adds four to six random press rules, then a
 * catch-all rule, then a release digit from 0 to 9 for every LED colour.
 */
using System;

using BombGame;

namespace Assets.Scripts.Rules
{
	public class ButtonRuleSetGenerator : AbstractRuleSetGenerator
	{
		protected override AbstractRuleSet CreateRules(bool useDefault)
		{
			ButtonRuleSet rules = new ButtonRuleSet();

			int numColors = Enum.GetValues(typeof(ButtonColor)).Length;
			int numInstructions = Enum.GetValues(typeof(ButtonInstruction)).Length;

			int numRules = rand.Next(4, 7);
			for (int i = 0; i < numRules; i++)
			{
				ButtonRuleSet.PressRule rule = new ButtonRuleSet.PressRule();
				// Each rule tests one or two of the three features.
				int skipped = rand.Next(0, 3);
				bool twoFeatures = rand.Next(0, 2) == 0;
				for (int feature = 0; feature < 3; feature++)
				{
					// Example: with skipped = 2 and one feature, feature 0 ((2 + 1) % 3) is also
					// skipped, leaving only the instruction test.
					if (feature == skipped || (!twoFeatures && feature == (skipped + 1) % 3))
					{
						continue;
					}
					switch (feature)
					{
						case 0:
							rule.Color = (ButtonColor)rand.Next(0, numColors);
							break;
						case 1:
							rule.Instruction = (ButtonInstruction)rand.Next(0, numInstructions);
							break;
						default:
							rule.SerialHasVowel = rand.Next(0, 2) == 0;
							break;
					}
				}
				// Alternates, so taps and holds are both asked for.
				rule.Hold = i % 2 == 0;
				rules.PressRules.Add(rule);
			}

			// Every field is null, so this rule matches any button and ShouldHold never falls
			// through its loop. Whether it asks for a hold is random.
			rules.PressRules.Add(new ButtonRuleSet.PressRule { Hold = rand.Next(0, 2) == 0 });

			foreach (BigButtonLEDColor color in Enum.GetValues(typeof(BigButtonLEDColor)))
			{
				rules.ReleaseDigits.Add(color, rand.Next(0, 10));
			}

			return rules;
		}
	}
}
