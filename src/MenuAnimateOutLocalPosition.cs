/*
 * Base for exit animations that move a menu object by an offset, RelativeEndPosition, which
 * defaults to 6.4 units up. When the object is selected in the editor, it draws a green, red and
 * blue axis marker where the offset lands.
 */
using UnityEngine;

public abstract class MenuAnimateOutLocalPosition : MenuAnimateOutBase
{
    public Vector3 RelativeEndPosition = new Vector3 (0f, 6.4f, 0f);

    protected virtual void OnDrawGizmosSelected()
    {
        Vector3 targetPos = transform.position + this.RelativeEndPosition;
        Gizmos.color = Color.green;
        Gizmos.DrawLine (targetPos, targetPos + Vector3.up);
        Gizmos.color = Color.red;
        Gizmos.DrawLine (targetPos, targetPos + Vector3.right);
        Gizmos.color = Color.blue;
        Gizmos.DrawLine (targetPos, targetPos + Vector3.forward);
    }
}
