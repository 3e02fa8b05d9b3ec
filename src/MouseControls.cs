using Assets.Scripts.Input;
using log4net;
using UnityEngine;

/// <summary>
/// Mouse input: the selectable under the cursor is highlighted, a left click interacts with it, the
/// release ends the interaction, a right click cancels, and dragging with the left button held
/// turns the held object. While another control type is active, a click switches to the mouse.
/// </summary>
public class MouseControls : AbstractControls
{
    /// <summary>
    /// Size, as a fraction of the screen height, of the HUD objects placed along the screen's
    /// edges (SizedAndAnchoredHUDObject).
    /// </summary>
    public static readonly float SCREEN_BOUNDARY_PERCENT = 0.1f;

    /// <summary>
    /// Degrees the held object turns for a drag across the full screen height.
    /// </summary>
    public float DragDegreesPerScreenHeight = 180f;
    public float TiltLimitDegrees = 95f;
    public float MaxRayDistance = 100f;

    protected static ILog logger = LogManager.GetLogger("Input");

    /// <summary>
    /// Layer 11 is the "Selection" layer of the SelectableAreas.
    /// </summary>
    protected const int SELECTION_LAYER_MASK = 1 << 11;

    public MouseCursor Cursor { get; protected set; }

    protected Selectable hoveredSelectable;
    protected InteractiveObject pressedInteractiveObject;
    protected Vector3 lastMousePosition;

    protected void Awake()
    {
        GameObject cursorObject = new GameObject("Cursor");
        cursorObject.transform.parent = transform;
        Cursor = cursorObject.AddComponent<MouseCursor>();
    }

    protected void Update()
    {
        KTInputManager inputManager = KTInputManager.Instance;

        if (inputManager.IsActiveController(this))
        {
            UpdateHover(inputManager);

            if (Input.GetMouseButtonDown(0))
            {
                Interact(inputManager);
            }
            // The held object follows its base rotation, turned by any drag, as with the gamepad.
            bool dragging = Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0);
            HandleDrag(inputManager, dragging ? Input.mousePosition - lastMousePosition : Vector3.zero);

            if (Input.GetMouseButtonUp(0))
            {
                InteractEnded(inputManager);
            }

            if (Input.GetMouseButtonDown(1))
            {
                Cancel(inputManager);
            }

            inputManager.SelectableManager.HandleFaceSelection(false);
        }
        else if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            // The click only switches control to the mouse; it does not act.
            inputManager.SetControlType(ControlType.Mouse);
        }

        lastMousePosition = Input.mousePosition;
    }

    public void Enable()
    {
        Cursor.EnableCursor();
    }

    /// <summary>
    /// Drops the hover highlight and hides the cursor. The object stays active, so a click can
    /// switch control back to the mouse.
    /// </summary>
    public void Disable()
    {
        ClearHover();
        pressedInteractiveObject = null;
        Cursor.DisableCursor();
    }

    /// <summary>
    /// Highlights the selectable whose area is under the cursor, if it lies under the current
    /// root.
    /// </summary>
    protected void UpdateHover(KTInputManager inputManager)
    {
        Selectable found = null;
        Camera camera = Camera.main;
        if (inputManager.RootSelectable != null && camera != null)
        {
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, MaxRayDistance, SELECTION_LAYER_MASK))
            {
                SelectableArea area = hit.collider.gameObject.GetComponent<SelectableArea>();
                if (area != null && area.Selectable != null && IsUnderRoot(area.Selectable, inputManager.RootSelectable))
                {
                    found = area.Selectable;
                }
            }
        }

        if (found != hoveredSelectable)
        {
            if (hoveredSelectable != null)
            {
                hoveredSelectable.SetHighlight(false);
            }

            hoveredSelectable = found;
            if (hoveredSelectable != null)
            {
                hoveredSelectable.HandleSelect(true);
            }
        }
    }

    protected bool IsUnderRoot(Selectable selectable, Selectable root)
    {
        // Stops on a self-parented node as well as at the top.
        Selectable temp = selectable;
        do
        {
            if (temp == root)
            {
                return true;
            }
            temp = temp.Parent;
        } while (temp != null && temp != temp.Parent);

        return false;
    }

    protected void ClearHover()
    {
        if (hoveredSelectable != null)
        {
            hoveredSelectable.SetHighlight(false);
            hoveredSelectable = null;
        }
    }

    protected void Interact(KTInputManager inputManager)
    {
        if (inputManager.RootSelectable != null && hoveredSelectable != null)
        {
            Selectable clicked = hoveredSelectable;
            logger.DebugFormat("Mouse click on {0}", clicked.name);

            inputManager.Select(clicked);
            // Hover picks the target again next frame, at the drill level the interaction leads to.
            ClearHover();
            inputManager.SelectableManager.HandleInteract(false);

            pressedInteractiveObject = clicked.GetComponent<InteractiveObject>();
            if (pressedInteractiveObject != null)
            {
                pressedInteractiveObject.InputMouseDown(MouseButtons.Left);
            }
        }
    }

    protected void InteractEnded(KTInputManager inputManager)
    {
        Selectable selectable = inputManager.SelectableManager.GetCurrentSelectable();
        if (selectable != null)
        {
            selectable.OnInteractEnded();
        }

        if (pressedInteractiveObject != null)
        {
            pressedInteractiveObject.InputMouseUp(MouseButtons.Left);
            pressedInteractiveObject = null;
        }
    }

    protected void Cancel(KTInputManager inputManager)
    {
        // HandleCancel needs a current selection to back out of.
        if (inputManager.RootSelectable != null && inputManager.SelectableManager.GetCurrentParent() != null)
        {
            ClearHover();
            inputManager.SelectableManager.HandleCancel(false);
        }
    }

    /// <summary>
    /// Turns the held object as the gamepad's right stick does in its free-spin mode: a sideways
    /// drag spins it about its face axis (which decides the active face), an up or down drag tilts
    /// it. The tilt stays where the drag leaves it; without a drag the object keeps following its
    /// base rotation.
    /// </summary>
    protected void HandleDrag(KTInputManager inputManager, Vector3 mouseDelta)
    {
        SelectableManager selectableManager = inputManager.SelectableManager;
        if (selectableManager.GetCurrentFloatingHoldable() == null || selectableManager.IsRotatingToFocus())
        {
            return;
        }
        float degreesPerPixel = DragDegreesPerScreenHeight / Screen.height;

        Vector3 tiltEulerAngles = selectableManager.GetHeldObjectTiltEulerAngles();
        float tiltMovement = mouseDelta.y * degreesPerPixel;
        tiltMovement *= inputManager.PlayerSettings.InvertTiltControls ? -1 : 1;
        // Mirrored when the hold started on the back face, so up still means up to the player.
        tiltMovement *= selectableManager.StartedOnBackFace() ? -1 : 1;
        tiltEulerAngles.x = Mathf.Clamp(tiltEulerAngles.x + tiltMovement, -TiltLimitDegrees, TiltLimitDegrees);

        float curSpin = selectableManager.GetZSpin();
        float origZSpin = curSpin;
        curSpin -= mouseDelta.x * degreesPerPixel;
        if (curSpin > 360f)
        {
            curSpin -= 360f;
        }
        else if (curSpin < 0f)
        {
            curSpin += 360f;
        }
        tiltEulerAngles.z -= origZSpin - curSpin;

        selectableManager.SetHeldObjectTiltEulerAngles(tiltEulerAngles);
        selectableManager.SetZSpin(curSpin);
        selectableManager.SetHeldObjectRotation(selectableManager.GetBaseHeldObjectTransform().rotation * Quaternion.Euler(tiltEulerAngles));
    }

    public override void ResetRotation()
    {
    }

    public override bool ShouldPushFloatingHoldablesBackFromCamera()
    {
        return true;
    }
}
