/// <summary>
/// A callback taking no arguments and returning nothing, unlike PassEvent's bool result.
/// </summary>
public delegate void PushEvent();
