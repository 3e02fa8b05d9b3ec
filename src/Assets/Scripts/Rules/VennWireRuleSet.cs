using System.Collections.Generic;

using Assets.Scripts.Components.VennWire;
using log4net;

namespace Assets.Scripts.Rules
{
	/// <summary>
	/// One cut instruction for each combination of a wire's traits: red, blue, symbol, LED.
	/// </summary>
	public class VennWireRuleSet : AbstractRuleSet
	{
		protected static ILog Logger = LogManager.GetLogger(typeof(VennWireRuleSet));

		public Dictionary<VennWireState, CutInstruction> Rules;

		public VennWireRuleSet(Dictionary<VennWireState, CutInstruction> rules)
		{
			Rules = rules;
		}

		/// <summary>
		/// The states cut whatever the bomb; never empty, since the plain wire always is.
		/// </summary>
		public List<VennWireState> GetStatesThatRequiresCutting()
		{
			List<VennWireState> states = new List<VennWireState>();
			foreach (var rule in Rules)
			{
				if (rule.Value == CutInstruction.Cut)
				{
					states.Add(rule.Key);
				}
			}
			return states;
		}

		/// <summary>
		/// wireIndex indexes comp.ActiveWires. With logDecision the wire's state and instruction are
		/// logged.
		/// </summary>
		public bool ShouldWireBeSnipped(VennWireComponent comp, int wireIndex, bool logDecision)
		{
			VennSnippableWire wire = comp.ActiveWires[wireIndex];
			VennWireState state = new VennWireState(
				(wire.Color & VennWireColor.Red) != 0,
				(wire.Color & VennWireColor.Blue) != 0,
				wire.HasSymbol,
				wire.IsLEDOn);
			CutInstruction instruction = Rules[state];

			if (logDecision)
			{
				Logger.DebugFormat("Wire {0}: red={1} blue={2} symbol={3} LED={4} -> {5}",
					wireIndex, state.HasRed, state.HasBlue, state.HasSymbol, state.HasLED, instruction);
			}

			switch (instruction)
			{
				case CutInstruction.Cut:
					return true;
				case CutInstruction.CutIfSerialEven:
					// A bomb without a serial plate counts as odd.
					SerialNumber serial = comp.Bomb.WidgetManager.GetBehavior<SerialNumber>();
					return serial != null && serial.IsLastDigitEven;
				default:
					return false;
			}
		}
	}
}
