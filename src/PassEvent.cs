/// <summary>
/// A module's pass, handled by its bomb: true when it was the final pass.
/// </summary>
public delegate bool PassEvent(BombComponent source);
