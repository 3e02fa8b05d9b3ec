/*
 * Holds shared input, colour, fallback resolution and aspect-ratio constants, plus a mapping from
 * Direction to an angle in degrees.
 */
using UnityEngine;

namespace BombGame
{
  public class Constants
  {
    public static readonly string INPUT_NAME_INTERACT = "Interact";

    public static readonly Color DEFAULT_SELECTION_COLOR = new Color(1.0f, 0.5f, 0.4f);
    public static readonly Resolution STANDALONE_FALLBACK_RESOLUTION = new Resolution() { width = 1024, height = 768 };

    // Aspect ratios
    public static readonly float MIN_ASPECT_RATIO = 1.25f;
    /// <summary>
    /// Up, Right, Down and Left map to 0, 90, 180 and 270; any other Direction value falls through
    /// and returns 0.
    /// </summary>
    public static float EulerAngleFromRotation(Direction rotation)
    {
      float euler = 0f;
      switch (rotation)
      {
        case Direction.Up:
          euler = 0f;
          break;
        case Direction.Down:
          euler = 180f;
          break;
        case Direction.Right:
          euler = 90f;
          break;
        case Direction.Left:
          euler = 270f;
          break;
      }
      return euler;
    }
  }
}
