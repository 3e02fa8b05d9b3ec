using System.Collections.Generic;

using BombGame;

namespace Assets.Scripts.Rules
{
	/// <summary>
	/// LED patterns, each telling which way the knob must point when the needy timer runs out. The
	/// way is read against the "up" of the module's rotated backing.
	/// </summary>
	public class NeedyKnobRuleSet : AbstractRuleSet
	{
		public List<bool[]> LEDConfigurations = new List<bool[]>();

		/// <summary>
		/// Solutions[i] belongs to LEDConfigurations[i], relative to the backing's up.
		/// </summary>
		public List<Direction> Solutions = new List<Direction>();

		protected static readonly Direction[] CLOCKWISE = { Direction.Up, Direction.Right, Direction.Down, Direction.Left };

		/// <summary>
		/// The direction in the module's frame, as PointingKnob reports it: the solution turned by
		/// the backing's rotation.
		/// </summary>
		public Direction GetSolution(NeedyKnobComponent comp)
		{
			Direction solution = Solutions[LEDConfigurations.IndexOf(comp.LEDConfiguration)];
			return CLOCKWISE[(QuarterTurns(solution) + QuarterTurns(comp.RotationBacking.TargetRotation)) % CLOCKWISE.Length];
		}

		/// <summary>
		/// None turns like Up, as the backing's Rotater shows it.
		/// </summary>
		protected static int QuarterTurns(Direction direction)
		{
			int index = System.Array.IndexOf(CLOCKWISE, direction);
			return index < 0 ? 0 : index;
		}
	}
}
