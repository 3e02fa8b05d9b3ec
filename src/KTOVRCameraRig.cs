using UnityEngine;

/// <summary>
/// The headset rig: the headset's tracking moves the centre eye anchor (the camera) within the
/// rig.
/// </summary>
public class KTOVRCameraRig : AbstractCameraRig
{
    public Transform CenterEyeAnchor;

    public override Transform GetCenterTransform()
    {
        return CenterEyeAnchor;
    }

    /// <summary>
    /// Puts the eye back at the rig's origin, facing the rig's forward.
    /// </summary>
    public override void Recenter()
    {
        CenterEyeAnchor.localPosition = Vector3.zero;
        CenterEyeAnchor.localRotation = Quaternion.identity;
    }
}
