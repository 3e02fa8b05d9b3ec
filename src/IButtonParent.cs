/// <summary>
/// A module that owns push buttons: a true ButtonDown latches the button down.
/// </summary>
public interface IButtonParent
{
	bool ButtonDown(int index);
	bool ButtonUp(int index);
	bool IsLocked();
}
