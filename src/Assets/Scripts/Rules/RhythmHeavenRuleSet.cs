namespace Assets.Scripts.Rules
{
	/// <summary>
	/// Once a part type has been interacted with Threshold times, its DontCutNumber-th interaction
	/// overall must be skipped. Every other interaction is right.
	/// </summary>
	public class RhythmHeavenRuleSet : AbstractRuleSet
	{
		public int WireThreshold;
		public int WireDontCutNumber;
		public int FuseThreshold;
		public int FuseDontCutNumber;
		public int SwitchThreshold;
		public int SwitchDontCutNumber;
		public int KnobThreshold;
		public int KnobDontCutNumber;

		/// <summary>
		/// The counts include the interaction being judged.
		/// </summary>
		public bool ShouldInteract(int totalCount, int wireCount, int fuseCount, int switchCount, int knobCount)
		{
			return !IsDontCut(totalCount, wireCount, WireThreshold, WireDontCutNumber)
				&& !IsDontCut(totalCount, fuseCount, FuseThreshold, FuseDontCutNumber)
				&& !IsDontCut(totalCount, switchCount, SwitchThreshold, SwitchDontCutNumber)
				&& !IsDontCut(totalCount, knobCount, KnobThreshold, KnobDontCutNumber);
		}

		protected bool IsDontCut(int totalCount, int typeCount, int threshold, int dontCutNumber)
		{
			return typeCount >= threshold && totalCount >= dontCutNumber;
		}
	}
}
