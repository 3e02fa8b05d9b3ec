namespace Assets.Scripts.Missions
{
	/// <summary>
	/// The module types. Empty and Timer fill the bomb's other slots; the rest are the types the
	/// component pools draw from. The prototypes, from RhythmHeaven on, are named only by the
	/// debug mission's pools.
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
		NeedyVentGas,
		RhythmHeaven,
		ICPath,
		GasVent,
		Music,
		Oscilloscope,
		TicTacToe,
		TestKeypad
	}
}
