using UnityEngine;

/// <summary>
/// The player: carries the camera rig. While an object is held the player moves to the object's
/// HoldableTarget, so the camera looks along the target's forward at the held object; letting go
/// moves it back to its default pose (the one set by SetPosition).
/// </summary>
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// The hold pose for objects that have no HoldableTarget of their own.
    /// </summary>
    public HoldableTarget FloatingHoldableTargetTransform;
    public float CameraMoveTime = 0.3f;

    public AbstractCameraRig CameraRig { get; protected set; }

    protected Vector3 defaultPosition;
    protected Quaternion defaultRotation;

    protected void Awake()
    {
        defaultPosition = transform.position;
        defaultRotation = transform.rotation;
    }

    /// <summary>
    /// Puts the rig under the player, at its origin.
    /// </summary>
    public void SetCameraRig(AbstractCameraRig cameraRig)
    {
        CameraRig = cameraRig;
        cameraRig.transform.parent = transform;
        cameraRig.transform.localPosition = Vector3.zero;
        cameraRig.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Places the player and makes the place its default pose.
    /// </summary>
    public void SetPosition(Vector3 position)
    {
        LeanTween.cancel(gameObject);
        transform.position = position;
        transform.rotation = defaultRotation;
        defaultPosition = position;
    }

    /// <summary>
    /// The camera's own transform (the centre eye of a headset rig).
    /// </summary>
    public Transform GetActiveCenterTransform()
    {
        return CameraRig.GetCenterTransform();
    }

    /// <summary>
    /// A target with a negative AnimationIndex keeps the player where it is, so the object comes
    /// to the player instead.
    /// </summary>
    public void MoveCameraToHoldableTarget(HoldableTarget target)
    {
        if (target == null || target.AnimationIndex < 0)
        {
            return;
        }

        MoveTo(target.transform.position, target.transform.rotation);
    }

    public void MoveCameraToDefault()
    {
        MoveTo(defaultPosition, defaultRotation);
    }

    /// <summary>
    /// Glances the camera: horizontal and vertical from -1 to 1 (see CameraGlance).
    /// </summary>
    public void RotateCamera(float horizontal, float vertical)
    {
        CameraRig.RotateCamera(horizontal, vertical);
    }

    protected void MoveTo(Vector3 position, Quaternion rotation)
    {
        Vector3 startPosition = transform.position;
        Quaternion startRotation = transform.rotation;

        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, (float t) =>
        {
            transform.position = Vector3.Lerp(startPosition, position, t);
            transform.rotation = Quaternion.Slerp(startRotation, rotation, t);
        }, 0f, 1f, CameraMoveTime).setEase(LeanTweenType.easeInOutSine);
    }
}
