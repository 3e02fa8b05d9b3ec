using System.Collections.Generic;

using BombGame;

namespace Assets.Scripts.Rules
{
	/// <summary>
	/// For each wire count, an ordered list of rules; the first rule whose condition holds names
	/// the wire to cut. The last rule of each list always holds.
	/// </summary>
	public class WireRuleSet : AbstractRuleSet
	{
		public enum Condition
		{
			Always,
			NoneOfColor,
			ExactlyOneOfColor,
			MoreThanOneOfColor,
			LastWireIsColor,
			SerialLastDigitOdd
		}

		public enum Solution
		{
			CutPosition,
			CutFirstOfColor,
			CutLastOfColor,
			CutLastWire
		}

		public class Rule
		{
			public Condition Condition;
			public WireColor ConditionColor;
			public Solution Solution;
			/// <summary>
			/// Wire position (0-based) for CutPosition.
			/// </summary>
			public int Position;
			/// <summary>
			/// Colour for CutFirstOfColor/CutLastOfColor; a wire of it is sure to exist when the rule
			/// applies.
			/// </summary>
			public WireColor SolutionColor;
		}

		/// <summary>
		/// Wire count to its rules, in the order they are checked.
		/// </summary>
		public Dictionary<int, List<Rule>> RulesByWireCount = new Dictionary<int, List<Rule>>();

		public int GetSolutionIndex(WireSetComponent comp)
		{
			foreach (Rule rule in RulesByWireCount[comp.WireCount])
			{
				if (IsMet(rule, comp))
				{
					switch (rule.Solution)
					{
						case Solution.CutPosition:
							return rule.Position;
						case Solution.CutFirstOfColor:
							return comp.GetFirstIndexOfColor(rule.SolutionColor);
						case Solution.CutLastOfColor:
							return comp.GetLastIndexOfColor(rule.SolutionColor);
						default:
							return comp.WireCount - 1;
					}
				}
			}

			return comp.WireCount - 1;
		}

		protected bool IsMet(Rule rule, WireSetComponent comp)
		{
			switch (rule.Condition)
			{
				case Condition.NoneOfColor:
					return comp.GetColorCount(rule.ConditionColor) == 0;
				case Condition.ExactlyOneOfColor:
					return comp.GetColorCount(rule.ConditionColor) == 1;
				case Condition.MoreThanOneOfColor:
					return comp.GetColorCount(rule.ConditionColor) > 1;
				case Condition.LastWireIsColor:
					return comp.GetColorOfWireIndex(comp.WireCount - 1) == rule.ConditionColor;
				case Condition.SerialLastDigitOdd:
					// A bomb without a serial plate never meets this condition.
					SerialNumber serial = comp.Bomb.WidgetManager.GetBehavior<SerialNumber>();
					return serial != null && !serial.IsLastDigitEven;
				default:
					return true;
			}
		}
	}
}
