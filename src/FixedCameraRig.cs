using UnityEngine;

/// <summary>
/// The rig for play on a monitor: one camera (tagged MainCamera, a child of the rig), which
/// glances up to MaxGlanceYaw and MaxGlancePitch degrees away from its rest rotation.
/// </summary>
public class FixedCameraRig : AbstractCameraRig
{
    public Camera MainCamera;
    public float MaxGlanceYaw = 30f;
    public float MaxGlancePitch = 20f;

    protected Quaternion restRotation;

    protected void Awake()
    {
        restRotation = MainCamera.transform.localRotation;
    }

    public override Transform GetCenterTransform()
    {
        return MainCamera.transform;
    }

    public override void RotateCamera(float horizontal, float vertical)
    {
        MainCamera.transform.localRotation = restRotation * Quaternion.Euler(vertical * MaxGlancePitch, horizontal * MaxGlanceYaw, 0f);
    }

    public override void Recenter()
    {
        MainCamera.transform.localRotation = restRotation;
    }
}
