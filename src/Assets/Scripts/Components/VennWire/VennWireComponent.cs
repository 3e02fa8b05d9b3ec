/*
 * Builds a wire-cutting module from a random subset of its wires, gives each surviving wire a
 * random colour, LED and symbol, and checks each cut against the shared Venn rule set. Start picks
 * 4 to 6 wires and destroys the rest. It numbers the survivors in inspector order, links them to
 * this component's Selectable, then calls SetRandomWireStates. Each snip arrives through
 * WireSnipped, which strikes on a wrong cut and passes once every wire that must be cut is
 * snipped.
 */
using System.Collections.Generic;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using log4net;
using Assets.Scripts.Missions;

namespace Assets.Scripts.Components.VennWire
{
	public class VennWireComponent : BombComponent, IWireParent
	{
		public VennSnippableWire[] Wires;

		public static readonly int MIN_WIRES = 4;
		public static readonly int MAX_WIRES = 6;

		protected static ILog logger = LogManager.GetLogger(typeof(VennWireComponent));

		public VennSnippableWire[] ActiveWires { get; protected set; }

		protected override void Awake()
		{
			base.Awake();

			ComponentType = ComponentTypeEnum.Venn;
		}

		protected override void Start()
		{
			base.Start();
			Selectable selectable = GetComponent<Selectable>();
			// Random.value lies in 0..1, so the sum ranges 4..10 before clamping. A draw of 0.3
			// gives 1.8, truncated to 1, so 5 wires. Any draw of 0.5 or more gives 7 or more and
			// clamps to 6.
			int numWires = (int)(UnityEngine.Random.value * MAX_WIRES) + MIN_WIRES;
			int clampedWires = UnityEngine.Mathf.Clamp(numWires, MIN_WIRES, MAX_WIRES);

			List<VennSnippableWire> wiresToRemove = new List<VennSnippableWire>(Wires);
			wiresToRemove.Shuffle();
			// After the shuffle the first clampedWires entries are kept and everything left in the
			// list is destroyed; Wires must hold at least clampedWires entries or RemoveRange
			// throws.
			wiresToRemove.RemoveRange(0, clampedWires);
			for (int i = 0; i < wiresToRemove.Count; i++)
			{
				wiresToRemove[i].DestroyAllColors();
				Destroy(wiresToRemove[i].gameObject);
			}

			ActiveWires = new VennSnippableWire[clampedWires];

			int activeWireIndex = 0;
			// Walking Wires rather than the shuffled list keeps survivors in inspector order, and
			// WireIndex becomes the position in ActiveWires that the rule set later receives.
			for (int i = 0; i < Wires.Length; i++)
			{
				VennSnippableWire curWire = Wires[i];
				if (!wiresToRemove.Contains(curWire))
				{
					ActiveWires[activeWireIndex] = curWire;
					ActiveWires[activeWireIndex].WireIndex = activeWireIndex;
					ActiveWires[activeWireIndex].ParentComponent = this;
					selectable.Children[activeWireIndex] = curWire.GetComponent<Selectable>();
					curWire.GetComponent<Selectable>().Parent = selectable;
					activeWireIndex++;
				}
			}

			SetRandomWireStates();
		}

		public override void Activate()
		{
			base.Activate();
			for (int i = 0; i < ActiveWires.Length; i++)
			{
				ActiveWires[i].Activate();
			}
		}

		protected void SetRandomWireStates()
		{
			VennWireColor[] possibleColors = (VennWireColor[])System.Enum.GetValues(typeof(VennWireColor));
			List<VennWireColor> possibilities = new List<VennWireColor>(possibleColors);
			// since its cheap, 
			// calculate while combinations of the colors for random state selecting 
			for (int i = 0; i < possibleColors.Length; i++)
			{
				for (int j = 0; j < possibleColors.Length; j++)
				{
					// Each enum value is ORed with every value, itself included, so the pool holds
					// every single value plus every union of two.
					VennWireColor color = possibleColors[i] | possibleColors[j];
					if (!possibilities.Contains(color))
						possibilities.Add(color);
				}
			}
			// None is no colour: such a wire would lose all its meshes, so it could not be seen or cut.
			possibilities.Remove(VennWireColor.None);
			for (int i = 0; i < ActiveWires.Length; i++)
			{
				VennWireColor randomColor = possibilities[UnityEngine.Random.Range(0, possibilities.Count)];
				bool randomLED = ((UnityEngine.Random.value > 0.5f) ? true : false);
				bool randomSymbol = ((UnityEngine.Random.value > 0.5f) ? true : false);
				ActiveWires[i].SetState(randomColor, randomLED, randomSymbol);
			}
			VennWireRuleSet wireRuleSet = RuleManager.Instance.VennWireRuleSet;
			List<VennWireState> validStates = wireRuleSet.GetStatesThatRequiresCutting();

			// validStates must not be empty. The chosen state overwrites one random wire, so at
			// least one wire carries a state the rule set lists as needing a cut.
			VennWireState wireState = validStates[UnityEngine.Random.Range(0, validStates.Count)];
			// HasRed and HasBlue map to Red, Blue or Red|Blue, and with neither the wire is plain
			// White, so the forced wire never carries a white blend.
			VennWireColor forcedColor = VennWireColor.White;
			if (wireState.HasRed)
			{
				forcedColor = VennWireColor.Red;
				if (wireState.HasBlue)
				{
					forcedColor |= VennWireColor.Blue;
				}
			}
			else if (wireState.HasBlue)
			{
				forcedColor = VennWireColor.Blue;
			}
			VennSnippableWire wire = ActiveWires[UnityEngine.Random.Range(0, ActiveWires.Length)];
			wire.SetState(forcedColor, wireState.HasLED, wireState.HasSymbol);

			// now look at all the wires, and see which ones shouldn't be cut and destroy their other colors
			for (int i = 0; i < ActiveWires.Length; i++)
			{
				// Every SetState call must come before this loop, because RemoveUnneededColors
				// locks each wire and any later SetColor is refused.
				ActiveWires[i].RemoveUnneededColors();
			}
		}

		#region IWireParent

		public void WireSnipped(int indexOfCutWire)
		{
			VennWireRuleSet wireRuleSet = RuleManager.Instance.VennWireRuleSet;
			bool shouldCut = wireRuleSet.ShouldWireBeSnipped(this, indexOfCutWire, true);
			if (shouldCut)
			{
				logger.DebugFormat("Wire snipped correctly: {0}!", indexOfCutWire);
				// A correct cut passes the module only when it completes the set, and IsSolved
				// keeps a later extra correct cut from passing again.
				if (!IsSolved && AreAllWiresSnippedCorrectly())
				{
					logger.Debug("All wires snipped correctly!");
					HandlePass();
				}
			}
			else
			{
				logger.DebugFormat("Wire snipped INCORRECTLY: {0}!", indexOfCutWire);
				HandleStrike(InteractionTypeEnum.CutWire);
			}

			LogSolution();
		}
		#endregion

		protected bool AreAllWiresSnippedCorrectly()
		{
			VennWireRuleSet wireRuleSet = RuleManager.Instance.VennWireRuleSet;
			foreach (VennSnippableWire wire in ActiveWires)
			{
				// Wires that need no cut are ignored whether or not they are snipped, and an empty
				// ActiveWires gives true.
				if (wireRuleSet.ShouldWireBeSnipped(this, wire.WireIndex, false) && !wire.Snipped)
				{
					return false;
				}
			}
			return true;
		}

		protected void LogSolution()
		{
			VennWireRuleSet wireRuleSet = RuleManager.Instance.VennWireRuleSet;
			foreach (VennSnippableWire wire in ActiveWires)
			{
				logger.DebugFormat("Wire {0} should {1}be snipped. (IsSnipped={2})", wire.WireIndex, wireRuleSet.ShouldWireBeSnipped(this, wire.WireIndex, true) ? string.Empty : "not ", wire.Snipped);
			}
		}
	}

	/// <summary>
	/// The constructor takes symbol before led, while SetState takes led before symbol, so callers
	/// must mind the argument order.
	/// </summary>
	public struct VennWireState
	{
		public bool HasRed;
		public bool HasBlue;
		public bool HasSymbol;
		public bool HasLED;
		public VennWireState(bool red, bool blue, bool symbol, bool led)
		{
			HasRed = red;
			HasBlue = blue;
			HasSymbol = symbol;
			HasLED = led;
		}
	}
}
