using UnityEngine;

/// <summary>
/// Base of the camera rigs a PlayerController carries: the plain camera and the headset rig.
/// </summary>
public abstract class AbstractCameraRig : MonoBehaviour
{
    /// <summary>
    /// The overlay shown to spectators on the monitor; only a headset rig has one.
    /// </summary>
    public MirroredDisplayOverlay MirroredDisplayOverlay;

    public MirroredDisplayOverlay GetMirroredDisplayOverlay()
    {
        return MirroredDisplayOverlay;
    }

    /// <summary>
    /// The transform the player sees from.
    /// </summary>
    public abstract Transform GetCenterTransform();

    /// <summary>
    /// Glances the view away from straight ahead; a rig whose view follows the player's head does
    /// nothing.
    /// </summary>
    public virtual void RotateCamera(float horizontal, float vertical)
    {
    }

    /// <summary>
    /// Makes the current view straight ahead again.
    /// </summary>
    public virtual void Recenter()
    {
    }
}
