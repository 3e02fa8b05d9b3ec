using UnityEngine;

/// <summary>
/// Each frame, eases this object toward a point FollowDistance ahead of the target along its facing
/// direction, and turns it to face along the line from the target through itself.
/// </summary>
public class FollowCamera : MonoBehaviour
{
    public Transform TransformToFollow;
    public float FollowDistance;

    public float LerpAmount = 0.1f;
    public float SlerpAmount = 0.1f;

    public void Update()
    {
        if (TransformToFollow != null)
        {
            Quaternion oldLookRotation = Quaternion.LookRotation(TransformToFollow.forward);
            // The x and z components of the target's look rotation are zeroed before it rotates
            // the (0, 0, FollowDistance) offset.
            oldLookRotation.x = 0;
            oldLookRotation.z = 0;

            Vector3 newPosition = TransformToFollow.position + (oldLookRotation * new Vector3(0, 0, FollowDistance));
            // Fixed fractions per Update: 0.1 closes 10% of the remaining position and rotation
            // gap each frame.
            transform.position = Vector3.Lerp(transform.position, newPosition, LerpAmount);
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((transform.position - TransformToFollow.position).normalized), SlerpAmount);
        }
    }
}
