/*
 * Base for exit animations that turn a menu object about Z to TargetRotationZ. When Relative is
 * set, that target is an offset from the current angle. The editor gizmo draws the up vector
 * rotated to the target.
 */
using UnityEngine;

public abstract class MenuAnimateOutLocalRotation : MenuAnimateOutBase
{
    public float TargetRotationZ;
    public bool Relative = true;

    protected virtual void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        // Example: with Relative set, a current Z of 30 and a TargetRotationZ of 90 give a target
        // of 120 degrees.
        float targetRotation = (this.Relative) ? this.transform.eulerAngles.z + this.TargetRotationZ : this.TargetRotationZ;
        Vector3 direction = Quaternion.Euler (new Vector3 (0f, 0f, targetRotation)) * Vector3.up;
        Gizmos.DrawLine (this.transform.position, this.transform.position + direction);
    }
}
