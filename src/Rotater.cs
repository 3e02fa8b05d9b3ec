/*
 * Turns this object about its local y axis toward a direction's angle at a constant speed. Setting
 * TargetRotation captures the start angle and time and computes the end time, and Update then
 * interpolates each frame until the target is reached.
 */
using UnityEngine;

public class Rotater : MonoBehaviour
{
  protected float targetEuler;
  protected float startEuler;
  protected float startSeconds;
  protected float endSeconds;
  protected BombGame.Direction targetRotation;

  protected static log4net.ILog Logger = log4net.LogManager.GetLogger(typeof(Rotater));

  public BombGame.Direction TargetRotation
  {
    get { return targetRotation; }
    set
    {
      // Assigning the same direction again does not restart the turn.
      if (targetRotation != value)
      {
        targetRotation = value;
        ConfigureTarget();
      }
    }
  }

  public float RotationSpeed = 10f;

  /// <summary>
  /// Takes the +360 path when it is shorter. For example, start 350 and target 0 give |0-350| = 350
  /// against 10, so the target becomes 360. The duration is the degrees turned (either way)
  /// divided by RotationSpeed.
  /// </summary>
  protected void ConfigureTarget()
  {
    startEuler = transform.localEulerAngles.y;
    startSeconds = Time.timeSinceLevelLoad;
    targetEuler = BombGame.Constants.EulerAngleFromRotation(TargetRotation);
    if (Mathf.Abs(targetEuler - startEuler) > Mathf.Abs((targetEuler + 360f) - startEuler))
    {
      targetEuler += 360f;
    }
    float degrees = Mathf.Abs(targetEuler - startEuler);
    endSeconds = (degrees / RotationSpeed) + startSeconds;
  }

  void Update()
  {
    // Runs only while a turn is pending; a zero-degree turn leaves start and target equal, so the
    // division below never sees endSeconds equal to startSeconds.
    if (startEuler != targetEuler)
    {
      float t = (Time.timeSinceLevelLoad - startSeconds) / (endSeconds - startSeconds);
      Vector3 euler = transform.localEulerAngles;
      euler.y = Mathf.Lerp(startEuler, targetEuler, t);
      transform.localEulerAngles = euler;
      // Lerp clamps t to 1, so once the end time passes euler.y equals the target and the turn is
      // marked finished.
      if (euler.y == targetEuler)
      {
        startEuler = targetEuler;
        Logger.Info("Rotater finished rotating to target: " + targetEuler);
      }
    }
  }
}
