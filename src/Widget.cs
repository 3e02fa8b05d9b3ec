using UnityEngine;

/// <summary>
/// Most basic widget object, placed on a bomb as a MonoBehaviour.
/// </summary>

public class Widget : MonoBehaviour {
    public int SizeX;
    public int SizeZ;
    public bool Rotate = false;

    public static Vector3 BaseSize = new Vector3(.06f, .03f, .06f); //The bounds of a small widget

    /// <summary>
    /// Called when the parent widget is configured
    /// </summary>
    /// <param name="widgetManager"></param>
    public virtual void InitWidget(WidgetManager widgetManager) {

    }

    void OnDrawGizmosSelected() {
        Gizmos.color = new Color(1, 0, 0, .3f);

        // Height stays one base unit whatever the footprint; SizeX 2, SizeZ 1 draws a 0.12 x 0.03
        // x 0.06 box.
        Vector3 size = new Vector3(BaseSize.x * SizeX, BaseSize.y, BaseSize.z * SizeZ);

        Gizmos.DrawCube(transform.position, size);
    }

    public virtual void Activate()
    {

    }

}
