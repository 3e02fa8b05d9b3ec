using UnityEngine;

/// <summary>
/// Head tracking: each frame this object takes the headset's pose from Morpheus.UpdateTracker,
/// in its parent's space. The pose is kept when the tracker does not update.
/// </summary>
public class MorpheusTracker : MonoBehaviour
{
    protected void Update()
    {
        Vector3 translation;
        Quaternion rotation;

        if (Morpheus.UpdateTracker(out translation, out rotation))
        {
            this.transform.localPosition = translation;
            this.transform.localRotation = rotation;
        }
    }
}
