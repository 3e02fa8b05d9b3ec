/// <summary>
/// Callback that is given a single boolean state and returns nothing.
/// </summary>
public delegate void ToggleEvent(bool state);
