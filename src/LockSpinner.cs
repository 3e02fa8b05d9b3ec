/*
 * A single-digit spinner. Up and Down step Value through 0 to 9 with wraparound, refresh the text
 * mesh and raise OnValueChanged. Other directions leave Value unchanged and raise nothing.
 */
using UnityEngine;

public class LockSpinner : InteractiveObject
{
	public TextMesh Text;
	public int Value { get; protected set; }
	public BombGame.VoidDelegate OnValueChanged;

	protected void Awake() {
		Value = 0;
		UpdateText();
	}

	public override bool HandleDirection(BombGame.Direction direction)
	{
		base.HandleDirection( direction );

		bool changedValue = false;
		switch( direction ) {
			case BombGame.Direction.Up:
				Value++;
				// Example: 9 Up gives 10, which wraps to 0. 0 Down gives -1, which wraps to 9.
				if( Value > 9 ) {
					Value -= 10;
				}
				changedValue = true;
				break;
			case BombGame.Direction.Down:
				Value--;
				if( Value < 0 ) {
					Value += 10;
				}
				changedValue = true;
				break;
		}
		UpdateText();
		if( changedValue && OnValueChanged != null ) {
			OnValueChanged();
		}

		// Always returns false, even after a change, and discards the base delegate's result.
		return false;
	}

	protected void UpdateText() {
		Text.text = Value.ToString();
	}
}
