/*
 * Stores an AnimationIndex and, while selected in the editor, draws a yellow 100-unit line along
 * the object's forward direction.
 */
using UnityEngine;

public class HoldableTarget : MonoBehaviour
{
    public int AnimationIndex = 0;

    void OnDrawGizmosSelected()
    {
        Color originalColor = Gizmos.color;
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 100f);
        Gizmos.color = originalColor;
    }
}
