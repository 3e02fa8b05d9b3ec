/*
 * Static delegate fields through which bomb components report strikes, passes, button releases,
 * keypad presses and snipped wires. Each field is null until a handler is added, so code that
 * raises one must check for null first.
 */
namespace Events
{
	public class BombComponentEvents
	{
		public delegate void ButtonComponentReleasedEvent(ButtonComponent component, bool held);
		public delegate void ComponentPassEvent(BombComponent component, bool finalPass);
		public delegate void ComponentStrikeEvent(BombComponent component, bool finalStrike);
		public delegate void KeypadButtonPushedEvent(KeypadComponent component, KeypadButton button);
		public delegate void WireSnippedEvent(BombComponent component, BombGame.WireColor color);

		public static ComponentStrikeEvent OnComponentStrike;
		public static ComponentPassEvent OnComponentPass;
		public static ButtonComponentReleasedEvent OnButtonComponentReleased;
		public static KeypadButtonPushedEvent OnKeypadButtonPushed;
		public static WireSnippedEvent OnWireSnipped;
	}
}
