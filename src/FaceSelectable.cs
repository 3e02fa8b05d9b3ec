using System;
using Assets.Scripts.Input;

/// <summary>
/// One face of a two-faced FloatingHoldable and the Selectable made current when that face turns
/// toward the player.
/// </summary>
[Serializable]
public class FaceSelectable
{
    public FaceEnum Face;
    public Selectable Selectable;
}
