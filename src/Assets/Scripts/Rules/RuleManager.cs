/*
 * Keeps one shared instance holding a rule set for each of thirteen modules. The first read of
 * Instance creates the manager and generates every set from DEFAULT_SEED. A later Initialize call
 * replaces all thirteen sets with ones built from another seed. Each set comes from a fresh
 * generator given that seed, and the result is cast to the concrete set type.
 */
using log4net;

namespace Assets.Scripts.Rules
{
	/// <summary>
	/// Holds the rule set of every module, all built from one seed. Until Initialize is called the
	/// default rules (DEFAULT_SEED) are in place.
	/// </summary>
	public class RuleManager
	{
		public static readonly int DEFAULT_SEED = 1;

		protected static ILog logger = LogManager.GetLogger(typeof(RuleManager));

		/// <summary>
		/// Null until Instance is first read.
		/// </summary>
		private static RuleManager instance;

		public static RuleManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new RuleManager();
					// Initialize runs before the getter returns, so the first caller already gets
					// filled rule sets rather than null properties.
					instance.Initialize(DEFAULT_SEED);
				}
				return instance;
			}
		}

		/// <summary>
		/// The setters are protected, so outside this class and its subclasses the sets change only
		/// through Initialize.
		/// </summary>
		public WireRuleSet WireRuleSet { get; protected set; }
		public ButtonRuleSet ButtonRuleSet { get; protected set; }
		public KeypadRuleSet KeypadRuleSet { get; protected set; }
		public SimonRuleSet SimonRuleSet { get; protected set; }
		public WhosOnFirstRuleSet WhosOnFirstRuleSet { get; protected set; }
		public MemoryRuleSet MemoryRuleSet { get; protected set; }
		public MorseCodeRuleSet MorseCodeRuleSet { get; protected set; }
		public VennWireRuleSet VennWireRuleSet { get; protected set; }
		public WireSequenceRuleSet WireSequenceRuleSet { get; protected set; }
		public MazeRuleSet MazeRuleSet { get; protected set; }
		public PasswordRuleSet PasswordRuleSet { get; protected set; }
		public NeedyKnobRuleSet NeedyKnobRuleSet { get; protected set; }
		public RhythmHeavenRuleSet RhythmHeavenRuleSet { get; protected set; }

		/// <summary>
		/// Builds every rule set anew from its own generator, each seeded with seed.
		/// </summary>
		public void Initialize(int seed)
		{
			logger.InfoFormat("Generating rules from seed {0}", seed);

			// Each cast throws InvalidCastException if the generator returns a different rule set
			// type. The property is then left unassigned, and any later properties in this method
			// stay as they were.
			WireRuleSet = (WireRuleSet)new WireRuleSetGenerator().GenerateRuleSet(seed);
			ButtonRuleSet = (ButtonRuleSet)new ButtonRuleSetGenerator().GenerateRuleSet(seed);
			KeypadRuleSet = (KeypadRuleSet)new KeypadRuleSetGenerator().GenerateRuleSet(seed);
			SimonRuleSet = (SimonRuleSet)new SimonRuleSetGenerator().GenerateRuleSet(seed);
			WhosOnFirstRuleSet = (WhosOnFirstRuleSet)new WhosOnFirstRuleSetGenerator().GenerateRuleSet(seed);
			MemoryRuleSet = (MemoryRuleSet)new MemoryRuleSetGenerator().GenerateRuleSet(seed);
			MorseCodeRuleSet = (MorseCodeRuleSet)new MorseCodeRuleSetGenerator().GenerateRuleSet(seed);
			VennWireRuleSet = (VennWireRuleSet)new VennWireRuleSetGenerator().GenerateRuleSet(seed);
			WireSequenceRuleSet = (WireSequenceRuleSet)new WireSequenceRuleSetGenerator().GenerateRuleSet(seed);
			MazeRuleSet = (MazeRuleSet)new MazeRuleSetGenerator().GenerateRuleSet(seed);
			PasswordRuleSet = (PasswordRuleSet)new PasswordRuleSetGenerator().GenerateRuleSet(seed);
			NeedyKnobRuleSet = (NeedyKnobRuleSet)new NeedyKnobRuleSetGenerator().GenerateRuleSet(seed);
			RhythmHeavenRuleSet = (RhythmHeavenRuleSet)new RhythmHeavenRuleSetGenerator().GenerateRuleSet(seed);
		}
	}
}
