using System.Collections.Generic;

using BombGame;

namespace Assets.Scripts.Rules
{
	/// <summary>
	/// The first press rule that matches the button says whether to tap it or hold it. A held
	/// button must be released while the bomb's timer shows the digit given for the strip colour.
	/// </summary>
	public class ButtonRuleSet : AbstractRuleSet
	{
		/// <summary>
		/// A null field matches anything.
		/// </summary>
		public class PressRule
		{
			public ButtonColor? Color;
			public ButtonInstruction? Instruction;
			public bool? SerialHasVowel;
			public bool Hold;
		}

		/// <summary>
		/// Checked in order; the last rule matches every button.
		/// </summary>
		public List<PressRule> PressRules = new List<PressRule>();

		public Dictionary<BigButtonLEDColor, int> ReleaseDigits = new Dictionary<BigButtonLEDColor, int>();

		/// <summary>
		/// True if this release is right: a tap (released before the strip lit) when a tap is
		/// wanted, or a hold released on the strip colour's digit.
		/// </summary>
		public bool ButtonReleased(ButtonComponent comp)
		{
			if (!ShouldHold(comp))
			{
				return !comp.IsHolding;
			}

			if (!comp.IsHolding)
			{
				return false;
			}

			// The digit may show in any place of the timer's display.
			string shown = comp.Bomb.GetTimer().text.text;
			return shown.IndexOf((char)('0' + ReleaseDigits[comp.IndicatorColor])) >= 0;
		}

		protected bool ShouldHold(ButtonComponent comp)
		{
			SerialNumber serial = comp.Bomb.WidgetManager.GetBehavior<SerialNumber>();
			bool hasVowel = serial != null && serial.HasVowel();

			foreach (PressRule rule in PressRules)
			{
				if ((rule.Color == null || rule.Color == comp.ButtonColor)
					&& (rule.Instruction == null || rule.Instruction == comp.ButtonInstruction)
					&& (rule.SerialHasVowel == null || rule.SerialHasVowel == hasVowel))
				{
					return rule.Hold;
				}
			}

			return false;
		}
	}
}
