/*
 * Fills a MemoryRuleSet with one instruction per displayed digit 1 to 4 for each of
 * MemoryComponent.NUM_STAGES stages, drawing each type and value from the seeded rand.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Rules
{
	public class MemoryRuleSetGenerator : AbstractRuleSetGenerator
	{
		public static readonly int NUM_BUTTONS = 4;

		protected override AbstractRuleSet CreateRules(bool useDefault)
		{
			MemoryRuleSet rules = new MemoryRuleSet();

			for (int stage = 0; stage < MemoryComponent.NUM_STAGES; stage++)
			{
				List<MemoryRuleSet.Instruction> stageInstructions = new List<MemoryRuleSet.Instruction>();
				for (int digit = 1; digit <= NUM_BUTTONS; digit++)
				{
					// The first stage has no earlier stage to refer to.
					MemoryRuleSet.InstructionType type = (MemoryRuleSet.InstructionType)rand.Next(0, stage == 0 ? 2 : 4);
					MemoryRuleSet.Instruction instruction = new MemoryRuleSet.Instruction { Type = type };
					switch (type)
					{
						case MemoryRuleSet.InstructionType.Position:
							instruction.Value = rand.Next(0, NUM_BUTTONS);
							break;
						case MemoryRuleSet.InstructionType.Label:
							instruction.Value = rand.Next(1, NUM_BUTTONS + 1);
							break;
						default:
							// Refers back to a stage numbered from 1 up to stage. At stage index 3
							// this gives 1, 2 or 3, which are all earlier than the current fourth
							// stage.
							instruction.Value = rand.Next(1, stage + 1);
							break;
					}
					stageInstructions.Add(instruction);
				}
				rules.Instructions.Add(stageInstructions);
			}

			return rules;
		}
	}
}
