/*
 * Describes one group of bomb modules for mission generation: how many to place and which module
 * types they may be drawn from. A special type stands in for a fixed list of every solvable or
 * every needy module type. GetComponentTypes resolves which list applies, and ToString formats the
 * pool for logging.
 */
using Assets.Scripts.Missions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Missions
{
	[Serializable]
	public class ComponentPool
	{
		public int Count;
		public List<ComponentTypeEnum> ComponentTypes;
		public SpecialComponentTypeEnum SpecialComponentType;

		public List<ComponentTypeEnum> GetComponentTypes()
		{
			switch (this.SpecialComponentType)
			{
				case SpecialComponentTypeEnum.ALL_SOLVABLE:
					// A new list is built on each call, so a caller can change it without
					// affecting other pools.
					return new List<ComponentTypeEnum>()
					{
						ComponentTypeEnum.BigButton,
						ComponentTypeEnum.Keypad,
						ComponentTypeEnum.Maze,
						ComponentTypeEnum.Memory,
						ComponentTypeEnum.Morse,
						ComponentTypeEnum.Password,
						ComponentTypeEnum.Simon,
						ComponentTypeEnum.Venn,
						ComponentTypeEnum.WhosOnFirst,
						ComponentTypeEnum.Wires,
						ComponentTypeEnum.WireSequence
					};
				case SpecialComponentTypeEnum.ALL_NEEDY:
					return new List<ComponentTypeEnum>()
					{
						ComponentTypeEnum.NeedyCapacitor,
						ComponentTypeEnum.NeedyKnob,
						ComponentTypeEnum.NeedyVentGas
					};
				// Any other special type, None included, uses the serialized ComponentTypes list
				// as it stands.
				default:
					return this.ComponentTypes;
			}
		}

		public override string ToString()
		{
			// With no special type the explicit list is printed, for example "[Wires, Maze] Count:
			// 2". Otherwise only the special type name is printed, for example "[ALL_NEEDY] Count:
			// 1".
			return this.SpecialComponentType == SpecialComponentTypeEnum.None ?
				string.Format("[{0}] Count: {1}", string.Join(", ", this.ComponentTypes.Select((x) => x.ToString()).ToArray()), this.Count)
				: string.Format("[{0}] Count: {1}", this.SpecialComponentType.ToString(), this.Count);
		}
	}
}
