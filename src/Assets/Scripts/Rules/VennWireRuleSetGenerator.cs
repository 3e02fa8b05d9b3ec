/*
 * Builds a random cut-instruction table for every combination of four wire flags, giving each flag
 * combination a weighted random instruction. The weight dictionary lives on the generator
 * instance, so the penalties from one CreateRules call carry into later calls on the same
 * instance. The all-false state is fixed to Cut, and the other fifteen states draw from
 * GetWeightedRandomCutInstruction.
 */
using Assets.Scripts.Components.VennWire;
using System.Collections.Generic;
using System;

using log4net;

namespace Assets.Scripts.Rules
{
	public class VennWireRuleSetGenerator : AbstractRuleSetGenerator
	{
		public VennWireRuleSetGenerator()
		{
			// Every enum value starts at weight 1.0, so the first draw is uniform across all
			// instructions.
			cutInstructionWeights = new Dictionary<CutInstruction, float>();

			foreach (var instruction in Enum.GetValues(typeof(CutInstruction)))
			{
				cutInstructionWeights.Add((CutInstruction)instruction, 1.0f);
			}
		}

		protected static ILog Logger = LogManager.GetLogger(typeof(VennWireRuleSetGenerator));

		protected Dictionary<CutInstruction, float> cutInstructionWeights;

		protected override AbstractRuleSet CreateRules(bool useDefault)
		{
			var rules = new Dictionary<VennWireState, CutInstruction>();

			// This state is fixed and never drawn, so its pick applies no penalty to the Cut
			// weight.
			rules.Add(new VennWireState(false, false, false, false), CutInstruction.Cut);

			// One list is shared by all fifteen draws. Only the weights change between draws.
			List<CutInstruction> possibleInstructions = new List<CutInstruction>((CutInstruction[])Enum.GetValues(typeof(CutInstruction)));
			rules.Add(new VennWireState(false, false, false, true), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(false, false, true, false), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(false, false, true, true), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(false, true, false, false), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(false, true, false, true), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(false, true, true, false), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(false, true, true, true), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(true, false, false, false), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(true, false, false, true), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(true, false, true, false), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(true, false, true, true), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(true, true, false, false), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(true, true, false, true), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(true, true, true, false), GetWeightedRandomCutInstruction(possibleInstructions));
			rules.Add(new VennWireState(true, true, true, true), GetWeightedRandomCutInstruction(possibleInstructions));

			return new VennWireRuleSet(rules);
		}

		/// <summary>
		/// Picks by roulette selection over the current weights, then cuts the winner's weight to a
		/// tenth. For example, with weights 1, 0.1 and 1 the total is 2.1; a roll of 1.05 passes
		/// the first entry (leaving 0.05) and lands on the second, whose weight becomes 0.01.
		/// </summary>
		protected CutInstruction GetWeightedRandomCutInstruction(List<CutInstruction> possibleInstructions)
		{
			float totalWeight = 0.0f;

			foreach (var instruction in possibleInstructions)
			{
				// An instruction missing from the table joins at weight 1.0 before the total is
				// summed, so the roll range and the walk below stay consistent.
				if (!cutInstructionWeights.ContainsKey(instruction))
				{
					cutInstructionWeights.Add(instruction, 1.0f);
				}

				totalWeight += cutInstructionWeights[instruction];
			}

			double roll = rand.NextDouble() * totalWeight;

			foreach (var instruction in possibleInstructions)
			{
				if (roll < cutInstructionWeights[instruction])
				{
					// Penalize selecting the same one repeatedly
					cutInstructionWeights[instruction] *= 0.1f;
					return instruction;
				}

				// Subtracting each skipped weight turns the running roll into an offset within the
				// next entry's slot.
				roll -= cutInstructionWeights[instruction];
			}

			// Failsafe
			return possibleInstructions[rand.Next(0, possibleInstructions.Count)];
		}
	}
}
