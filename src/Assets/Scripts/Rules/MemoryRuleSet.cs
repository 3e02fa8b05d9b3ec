using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
	/// <summary>
	/// For each stage and displayed digit, which button to press: a fixed position, the button with
	/// a given label, or the position or label pressed in an earlier stage.
	/// </summary>
	public class MemoryRuleSet : AbstractRuleSet
	{
		public enum InstructionType
		{
			Position,
			Label,
			PositionFromStage,
			LabelFromStage
		}

		public class Instruction
		{
			public InstructionType Type;
			/// <summary>
			/// Position 0-3, label 1-4, or earlier stage counted from 1, depending on Type.
			/// </summary>
			public int Value;
		}

		/// <summary>
		/// Indexed by stage (0-4), then by displayed digit minus one.
		/// </summary>
		public List<List<Instruction>> Instructions = new List<List<Instruction>>();

		/// <summary>
		/// The press is already in comp's history when this runs.
		/// </summary>
		public void ButtonPushed(MemoryComponent comp, int index)
		{
			int digit = comp.DisplaySequence[comp.CurrentStage] - '0';
			Instruction instruction = Instructions[comp.CurrentStage][digit - 1];

			int target;
			switch (instruction.Type)
			{
				case InstructionType.Position:
					target = instruction.Value;
					break;
				case InstructionType.Label:
					target = comp.GetIndexOfButtonLabelled(instruction.Value);
					break;
				case InstructionType.PositionFromStage:
					target = comp.GetIndexOfButtonPressedInStage(instruction.Value);
					break;
				default:
					target = comp.GetIndexOfButtonWithSameLabelPressedInStage(instruction.Value);
					break;
			}

			if (index == target)
			{
				comp.HandleCorrectEntry();
			}
			else
			{
				comp.HandleIncorrectEntry();
			}
		}
	}
}
