namespace Assets.Scripts.Missions
{
	/// <summary>
	/// The module types. Empty and Timer fill the bomb's other slots; the rest are the types the
	/// component pools draw from.
	/// </summary>
	public enum ComponentTypeEnum
	{
		Empty,
		Timer,
		BigButton,
		Keypad,
		Maze,
		Memory,
		Morse,
		Password,
		Simon,
		Venn,
		WhosOnFirst,
		Wires,
		WireSequence,
		NeedyCapacitor,
		NeedyKnob,
		NeedyVentGas
	}
}
