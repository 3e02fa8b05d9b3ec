/*
 * For every wire count from MIN_WIRES to MAX_WIRES, builds an ordered list of two or three random
 * conditional rules followed by one Always rule. Each rule gets a random condition colour and a
 * solution. A solution names a wire by colour only when the condition ensures such a wire exists.
 */
using System.Collections.Generic;

using BombGame;

namespace Assets.Scripts.Rules
{
	public class WireRuleSetGenerator : AbstractRuleSetGenerator
	{
		protected static readonly int NUM_COLORS = System.Enum.GetValues(typeof(WireColor)).Length;

		protected override AbstractRuleSet CreateRules(bool useDefault)
		{
			WireRuleSet rules = new WireRuleSet();

			for (int wireCount = WireSetComponent.MIN_WIRES; wireCount <= WireSetComponent.MAX_WIRES; wireCount++)
			{
				List<WireRuleSet.Rule> list = new List<WireRuleSet.Rule>();
				// The upper bound of Next is exclusive, so this is 2 or 3.
				int numConditional = rand.Next(2, 4);
				for (int i = 0; i < numConditional; i++)
				{
					// Values 1 to 5 cast to NoneOfColor through SerialLastDigitOdd, never Always
					// (0). Always is added only as the last rule.
					list.Add(CreateRule((WireRuleSet.Condition)rand.Next(1, 6), wireCount));
				}
				list.Add(CreateRule(WireRuleSet.Condition.Always, wireCount));
				rules.RulesByWireCount.Add(wireCount, list);
			}

			return rules;
		}

		protected WireRuleSet.Rule CreateRule(WireRuleSet.Condition condition, int wireCount)
		{
			WireRuleSet.Rule rule = new WireRuleSet.Rule();
			rule.Condition = condition;
			// Set for every condition, though IsMet ignores it for Always and SerialLastDigitOdd.
			rule.ConditionColor = (WireColor)rand.Next(0, NUM_COLORS);

			// Only these conditions promise a wire of their colour, so only they may name a wire by
			// colour.
			bool colorPresent = condition == WireRuleSet.Condition.ExactlyOneOfColor
				|| condition == WireRuleSet.Condition.MoreThanOneOfColor
				|| condition == WireRuleSet.Condition.LastWireIsColor;

			// With a colour guarantee the roll is 0-3, so it may choose a colour solution.
			// Otherwise only 0 or 1 can come up. For example, NoneOfColor never gets
			// CutFirstOfColor, since no wire of that colour exists.
			int roll = rand.Next(0, colorPresent ? 4 : 2);
			switch (roll)
			{
				case 0:
					rule.Solution = WireRuleSet.Solution.CutPosition;
					// Lies in 0 to wireCount - 1, a real wire for this count.
					rule.Position = rand.Next(0, wireCount);
					break;
				case 1:
					rule.Solution = WireRuleSet.Solution.CutLastWire;
					break;
				case 2:
					rule.Solution = WireRuleSet.Solution.CutFirstOfColor;
					rule.SolutionColor = rule.ConditionColor;
					break;
				default:
					rule.Solution = WireRuleSet.Solution.CutLastOfColor;
					rule.SolutionColor = rule.ConditionColor;
					break;
			}

			return rule;
		}
	}
}
