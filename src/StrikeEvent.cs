/// <summary>
/// A module's strike, handled by its bomb: true when it was the final strike.
/// </summary>
public delegate bool StrikeEvent(BombComponent source);
