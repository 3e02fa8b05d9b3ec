using UnityEngine;

/// <summary>
/// Base for control schemes that drive rotation of held objects.
/// </summary>
public abstract class AbstractControls : MonoBehaviour {

    // Called when controls are enabled or other relevant event which should reset the rotation of the bomb.
    public abstract void ResetRotation();

    // Called by FloatingHoldable when visual rotation speed has been throttled and the cursor has moved the bomb further away from
    // the camera than usual
    public abstract bool ShouldPushFloatingHoldablesBackFromCamera();
}
