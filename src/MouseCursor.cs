using UnityEngine;

/// <summary>
/// The software cursor shown in place of the system one: it sits a short way in front of the main
/// camera, on the ray through the mouse position. A renderer on its object, if any, is shown only
/// while the cursor is enabled.
/// </summary>
public class MouseCursor : MonoBehaviour
{
    public float Distance = 0.3f;

    public bool IsCursorEnabled { get; protected set; }

    public void EnableCursor()
    {
        IsCursorEnabled = true;
        UpdateVisibility();
    }

    public void DisableCursor()
    {
        IsCursorEnabled = false;
        UpdateVisibility();
    }

    protected void Awake()
    {
        UpdateVisibility();
    }

    protected void LateUpdate()
    {
        if (IsCursorEnabled)
        {
            Camera camera = Camera.main;
            if (camera != null)
            {
                Ray ray = camera.ScreenPointToRay(Input.mousePosition);
                transform.position = ray.origin + ray.direction.normalized * Distance;
                transform.rotation = camera.transform.rotation;
            }
        }
    }

    protected void UpdateVisibility()
    {
        if (renderer != null)
        {
            renderer.enabled = IsCursorEnabled;
        }
    }
}
