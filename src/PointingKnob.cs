using UnityEngine;

using BombGame;

/// <summary>
/// A knob with a pointer that turns a quarter clockwise on each interaction (Up, Right, Down,
/// Left). CurrentRotation is where it points in its module's frame, turning about local y; it
/// starts pointing Up.
/// </summary>
public class PointingKnob : InteractiveObject
{
    public float AnimationTime = 0.1f;

    protected Direction currentRotation = Direction.Up;

    public Direction CurrentRotation
    {
        get { return currentRotation; }
    }

    public override void Interact()
    {
        float fromEuler = Constants.EulerAngleFromRotation(currentRotation);
        currentRotation = NextClockwise(currentRotation);
        float toEuler = Constants.EulerAngleFromRotation(currentRotation);

        // Left to Up goes on to 360 rather than back through 180.
        if (toEuler < fromEuler)
        {
            toEuler += 360f;
        }
        LeanTween.rotateLocal(gameObject, new Vector3(0f, toEuler, 0f), AnimationTime);
        KTInputManager.Instance.AddInteractionPunch(transform.position, 0.5f, 0.75f, 0.3f);

        base.Interact();
    }

    protected static Direction NextClockwise(Direction direction)
    {
        switch (direction)
        {
            case Direction.Up:
                return Direction.Right;
            case Direction.Right:
                return Direction.Down;
            case Direction.Down:
                return Direction.Left;
            default:
                return Direction.Up;
        }
    }
}
