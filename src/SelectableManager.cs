/*
 * Tracks the current position in the Selectable tree and drives navigation. currentParent is the
 * level being navigated, and the selection is always derived as its current child rather than
 * stored. Interact drills down, cancel climbs one level, and directional input moves between
 * siblings. Each move goes through ConfigureSelectableAreas so that only the active level's
 * colliders are enabled. It also holds at most one FloatingHoldable, along with the rotation state
 * used while it is held: an anchor transform, a base transform, a tilt vector and a z spin that
 * decides the active face. Start must run before holding or rotating, because it creates the
 * anchor and base transforms.
 */
using Assets.Scripts.Input;
using Assets.Scripts.Props;
using log4net;
using UnityEngine;

public class SelectableManager : MonoBehaviour
{
    protected static ILog logger = LogManager.GetLogger("Input");

    /// <summary>
    /// Null means nothing is selected. For a root selection this is the root itself.
    /// </summary>
    protected Selectable currentParent;
    /// <summary>
    /// While set, directional moves are blocked, and cancel is refused while currentParent equals
    /// it.
    /// </summary>
    protected Selectable lockedSelectable;
    protected FloatingHoldable currentFloatingHoldable;
    protected GameObject anchor;
    /// <summary>
    /// Spin about the held object's z axis in degrees. It is 180 when the rear face is active, and
    /// HandleFaceSelection reads it to pick a face.
    /// </summary>
    protected float zSpin;
    protected Vector3 heldObjectTiltEulerAngles;
    public float Zoom;
    protected bool isRotatingToFocus;
    protected Transform baseHeldObjectTransform;
    public float FaceSelectionAngleFuzz = 10.0f;
    protected bool startedOnBackFace;

    public delegate void HeldObjectTiltChanged(Vector3 newValue);
    public HeldObjectTiltChanged OnHeldObjectTiltChangedExternally;

    void Start()
    {
        var baseHeldObject = new GameObject("BaseHeldObjectTransform");
        baseHeldObject.transform.parent = this.transform;
        this.baseHeldObjectTransform = baseHeldObject.transform;

        this.anchor = new GameObject("Anchor");
        this.anchor.transform.parent = this.transform;
    }

    public void SelectRootDefault(bool showHighlight)
    {
        if (KTInputManager.Instance.RootSelectable != null)
        {
            Select(KTInputManager.Instance.RootSelectable, showHighlight);
            ConfigureSelectableAreas(KTInputManager.Instance.RootSelectable);
        }
    }

    public void LockSelection(Selectable selectable)
    {
        Select(selectable);
        this.lockedSelectable = selectable;
    }

    public void UnlockSelection()
    {
        this.lockedSelectable = null;
    }

    public void HandleInteract(bool showHighlight = true)
    {
        Selectable currentSelection = GetCurrentSelectable();

        logger.DebugFormat("HandleInteract {0}", currentSelection);

        if (currentSelection != null)
        {
            // Focusing on the held object also resets Zoom to 0.
            if (currentSelection.FocusOnInteraction && this.currentFloatingHoldable != null)
            {
                bool rotateOnFocus = KTInputManager.Instance.ShouldRotateOnFocus();

                this.currentFloatingHoldable.Focus(currentSelection.transform, currentSelection.GetFocusDistance(), rotateOnFocus, rotateOnFocus, this.currentFloatingHoldable.FocusTime);
                this.Zoom = 0;
            }
            FloatingHoldable floatingHoldable = currentSelection.GetComponent<FloatingHoldable>();

            // Selecting a holdable picks it up, and the face it started on is recorded for
            // StartedOnBackFace.
            if (floatingHoldable != null)
            {
                Hold(floatingHoldable);
                startedOnBackFace = floatingHoldable.ActiveFace == FaceEnum.Rear;
            }

            bool shouldSelectChild = currentSelection.HandleInteract();

            if (shouldSelectChild && currentSelection != null)
            {
                // The selection is read again rather than reusing currentSelection, and its
                // current child becomes the new selection one level down.
                Selectable childSelection = GetCurrentSelectable();

                if (childSelection != null)
                {
                    logger.DebugFormat("HandleInteract: Selecting child of {0}, which is {1}.", currentSelection, childSelection);

                    if (childSelection.GetCurrentChild() != null)
                    {
                        Select(childSelection.GetCurrentChild(), showHighlight);
                    }

                    // Pass-through nodes are skipped by immediately selecting their own current
                    // child.
                    if (GetCurrentSelectable().IsPassThrough)
                    {
                        Select(GetCurrentSelectable().GetCurrentChild(), showHighlight);
                    }
                }
            }
        }
        else if (this.currentParent != null)
        {
            // With no current child, the interaction goes to the parent node itself.
            this.currentParent.HandleInteract();
        }
    }

    public void Select(Selectable newSelectable, bool showHighlight = true, bool playSound = false)
    {
        // Passing null or the current selectable changes nothing, so no deselect or select
        // callbacks fire.
        if (newSelectable == null || newSelectable == GetCurrentSelectable())
        {
            return;
        }

        if (GetCurrentSelectable() != null)
        {
            GetCurrentSelectable().HandleDeselect(newSelectable);
        }

        // Areas are reconfigured before currentParent changes, because ConfigureSelectableAreas
        // compares against the old level.
        ConfigureSelectableAreas(newSelectable);

        this.currentParent = newSelectable.Parent;
        if (this.currentParent == null)
        {
            //This is a root selectable.
            this.currentParent = newSelectable;
        }
        else
        {
            // Setting LastSelectedChild is what makes newSelectable current, since
            // GetCurrentSelectable reads it.
            this.currentParent.LastSelectedChild = newSelectable;
        }

        // With showHighlight false the selection still changes, but HandleSelect and its callbacks
        // are skipped.
        if (showHighlight && GetCurrentSelectable() != null)
        {
            logger.DebugFormat("Select {0}", newSelectable.name);

            GetCurrentSelectable().HandleSelect(playSound);
        }
    }

    /// <summary>
    /// Climbs one level: it deselects and notifies the current child, releases any holdable owned
    /// by the level being left, undoes focus, and then makes the parent level current.
    /// </summary>
    public void HandleCancel(bool showHighlight = true)
    {
        if (this.currentParent == lockedSelectable)
        {
            return;
        }
        // When currentParent is the root, there is no level above it to return to.
        if (this.currentParent.Parent == null)
        {
            return;
        }

        if (GetCurrentSelectable() != null)
        {
            GetCurrentSelectable().HandleDeselect(currentParent);
        }

        logger.DebugFormat("HandleCancel: {0} (parent is {1})", GetCurrentSelectable(), currentParent);

        GetCurrentSelectable().HandleCancel();
        ConfigureSelectableAreas(currentParent);


        FloatingHoldable previousFloatingHoldable = this.currentParent.GetComponent<FloatingHoldable>();
        if (previousFloatingHoldable != null)
        {
            LetGo();
        }

        logger.DebugFormat("HandleCancel: Selecting parent of {0}, which is {1}", GetCurrentSelectable(), currentParent);

        if (this.currentParent.FocusOnInteraction && this.currentFloatingHoldable != null)
        {
            bool rotateBack = KTInputManager.Instance.ShouldRotateOnFocus();

            this.currentFloatingHoldable.Defocus(rotateBack, rotateBack);
            this.Zoom = 0;
        }

        this.currentParent = this.currentParent.Parent;
        if (this.currentParent != null)
        {
            // A pass-through selection on the new level triggers another cancel, so the climb
            // never stops on a pass-through node.
            if (GetCurrentSelectable() != null && GetCurrentSelectable().IsPassThrough)
            {
                HandleCancel(showHighlight);
            }

            if (showHighlight && GetCurrentSelectable() != null)
            {
                logger.DebugFormat("Select {0}", GetCurrentSelectable().name);

                GetCurrentSelectable().HandleSelect(false);
            }
        }
    }

    /// <summary>
    /// Only one holdable is held at a time, and the previous one is let go first. The anchor starts
    /// at the holdable's rotation and tilt resets; zSpin becomes 180 for the rear face, so
    /// HandleFaceSelection keeps the rear selected.
    /// </summary>
    public void Hold(FloatingHoldable holdable)
    {
        if (this.currentFloatingHoldable != null)
        {
            LetGo();
        }

        SceneManager.Instance.PlayerController.MoveCameraToHoldableTarget(holdable.HoldableTarget);

        this.currentFloatingHoldable = holdable;
        this.currentFloatingHoldable.Hold();
        this.anchor.transform.rotation = this.currentFloatingHoldable.transform.rotation;
        this.heldObjectTiltEulerAngles = new Vector3(0, 0, 0);
        this.zSpin = 0;

        if (this.currentFloatingHoldable.ActiveFace == FaceEnum.Rear)
        {
            this.zSpin = 180.0f;
        }

        KTInputManager.Instance.ResetRotation();
    }

    /// <summary>
    /// Does nothing when nothing is held; otherwise it also returns the camera to its default
    /// position.
    /// </summary>
    public void LetGo()
    {
        if (this.currentFloatingHoldable != null)
        {
            this.currentFloatingHoldable.LetGo();
            this.currentFloatingHoldable = null;
            SceneManager.Instance.PlayerController.MoveCameraToDefault();
        }
    }

    public Selectable GetCurrentParent()
    {
        return this.currentParent;
    }

    public Selectable GetCurrentSelectable()
    {
        Selectable curSelectable;

        if (this.currentParent == null)
        {
            curSelectable = null;
        }
        else
        {
            curSelectable = this.currentParent.GetCurrentChild();
        }

        return curSelectable;
    }

    public void HandleDirectionChange(BombGame.Direction direction)
    {
        // With nothing selected, directional input first adopts the input manager's root as the
        // level.
        if (this.currentParent == null)
        {
            this.currentParent = KTInputManager.Instance.RootSelectable;
        }

        if (this.currentParent != null)
        {
            // The selection's InteractiveObject receives the direction first. Only when it
            // declines and no lock is set does the selection move to a neighbour, with the select
            // sound.
            bool passDirectionalInputToSelection = GetCurrentSelectable().HandleDirection(direction);

            if (!passDirectionalInputToSelection && this.lockedSelectable == null)
            {
                Selectable nextSelectable = GetCurrentSelectable().GetSelectable(direction);

                if (nextSelectable != null)
                {
                    Select(nextSelectable, true, true);
                }
            }
        }
    }

    public float GetZoom()
    {
        return this.Zoom;
    }
        
    public FaceEnum GetActiveFace()
    {
        if (this.currentFloatingHoldable != null)
        {
            return this.currentFloatingHoldable.ActiveFace;
        }
        return FaceEnum.Front;
    }

    public void HandleFaceSelection(bool showHighlight = true)
    {
        // Chooses a face from zSpin, with a dead band of FaceSelectionAngleFuzz degrees around 90
        // and 270 so that small spins near a boundary do not flip faces. With the default 10, a
        // spin of 20 or 300 picks the front, anything between 100 and 260 picks the rear, and 85
        // or 275 changes nothing. Only a single 360 step is applied to fold the angle.
        if (this.currentFloatingHoldable != null && this.currentFloatingHoldable.Faces.Length > 1)
        {
            float spin = this.zSpin;
            if (spin > 360)
            {
                spin = spin - 360;
            }
            if (spin < 0)
            {
                spin = spin + 360;
            }

            if (spin > 270 + this.FaceSelectionAngleFuzz || spin < 90 - this.FaceSelectionAngleFuzz)
            {
                if (this.currentFloatingHoldable.ActiveFace != FaceEnum.Front)
                {
                    SetActiveFace(FaceEnum.Front, showHighlight);
                }
            }
            else if (spin < 270 - this.FaceSelectionAngleFuzz && spin > 90 + this.FaceSelectionAngleFuzz)
            {
                if (this.currentFloatingHoldable.ActiveFace != FaceEnum.Rear)
                {
                    SetActiveFace(FaceEnum.Rear, showHighlight);
                }
            }
        }
    }

    /// <summary>
    /// Selects the face's Selectable and, if it is pass-through, interacts at once to drill into
    /// it. It then stores the face and defocuses without rotating.
    /// </summary>
    protected void SetActiveFace(FaceEnum face, bool showHighlight)
    {
        logger.DebugFormat("SetActiveFace({0})", face);

        if (this.currentFloatingHoldable != null)
        {
            if (currentFloatingHoldable.Faces.Length > 1)
            {
                var faceSelectable = this.currentFloatingHoldable.GetFaceSelectable(face);
                Select(faceSelectable, showHighlight);
                if (faceSelectable.IsPassThrough)
                {
                    HandleInteract(showHighlight);
                }
            }
            this.currentFloatingHoldable.ActiveFace = face;
            this.currentFloatingHoldable.Defocus(false, false);
        }
    }

    public void HandleFreeRotation(float value)
    {
        this.anchor.transform.RotateAround(this.anchor.transform.position, Vector3.down, value);
    }

    /// <summary>
    /// Any running anchor tween is cancelled first. isRotatingToFocus stays true until the tween
    /// completes, at which point tilt and zSpin are reset the same way Hold resets them.
    /// </summary>
    public void RotateControlsToFocus(Quaternion targetRotation, float tweenTime)
    {
        this.isRotatingToFocus = true;

        LeanTween.cancel(this.anchor);

        LeanTween.rotate(this.anchor, targetRotation.eulerAngles, tweenTime)
            .setEase(LeanTweenType.easeInOutSine)
            .setOnComplete(OnRotateControlsToFocusComplete);
    }

    protected void OnRotateControlsToFocusComplete()
    {
        this.heldObjectTiltEulerAngles = Vector3.zero;
        this.isRotatingToFocus = false;
        this.zSpin = 0;

        if (this.currentFloatingHoldable != null && this.currentFloatingHoldable.ActiveFace == FaceEnum.Rear)
        {
            this.zSpin = 180.0f;
        }
    }

    public bool IsRotatingToFocus()
    {
        return this.isRotatingToFocus;
    }

    public Quaternion GetControlRotation()
    {
        return this.anchor.transform.rotation;
    }

    public Vector3 GetHeldObjectTiltEulerAngles()
    {
        return this.heldObjectTiltEulerAngles;
    }

    public void SetHeldObjectTiltEulerAngles(Vector3 value)
    {
        // The event fires only on a real change, so setting the same value raises nothing.
        if (heldObjectTiltEulerAngles != value)
        {
            heldObjectTiltEulerAngles = value;
            if (this.OnHeldObjectTiltChangedExternally != null)
            {
                this.OnHeldObjectTiltChangedExternally(this.heldObjectTiltEulerAngles);
            }
        }
    }

    public float GetZSpin()
    {
        return zSpin;
    }

    public void SetZSpin(float val)
    {
        zSpin = val;
    }

    public void SetHeldObjectRotation(Quaternion val)
    {
        this.anchor.transform.rotation = val;
    }

    public FloatingHoldable GetCurrentFloatingHoldable()
    {
        return this.currentFloatingHoldable;
    }

    /// <summary>
    /// Snaps the base transform to startingRotation, then tweens it linearly to targetRotation,
    /// replacing any tween already running on it.
    /// </summary>
    public void RotateBaseObject(Quaternion startingRotation, Quaternion targetRotation, float tweenTime)
    {
        this.baseHeldObjectTransform.rotation = startingRotation;

        LeanTween.cancel(this.baseHeldObjectTransform.gameObject);
        LeanTween.rotate(this.baseHeldObjectTransform.gameObject, targetRotation.eulerAngles, tweenTime)
            .setEase(LeanTweenType.linear);
    }

    public Transform GetBaseHeldObjectTransform()
    {
        return this.baseHeldObjectTransform;
    }

    public void SetBaseHeldObjectTransformRotation(Quaternion rotation)
    {
        this.baseHeldObjectTransform.rotation = rotation;
    }

    public void ConfigureSelectableAreas(Selectable newSelectable)
    {
        // When the new selection's grandparent differs from the current level's parent, the move
        // leaves this level, so the current level is drilled away from toward the new parent. When
        // drilling down into a child, that call returns early, because the new parent lies inside
        // the current level. A sibling move skips it.
        if (newSelectable != null && this.currentParent != null && newSelectable.Parent != null && newSelectable.Parent.Parent != this.currentParent.Parent)
        {
            currentParent.OnDrillAway(newSelectable.Parent);
        }

        // The new parent, or the node itself when it is a root, is drilled to, which turns its
        // children's areas on.
        if (newSelectable != null)
        {
            if (newSelectable.Parent != null)
            {
                newSelectable.Parent.OnDrillTo();
            }
            else
            {
                newSelectable.OnDrillTo();
            }
        }
    }

    /// <summary>
    /// Only the highlight is turned off. No deselect callbacks fire, and any held object is kept.
    /// </summary>
    public void ClearSelection()
    {
        if (this.currentParent != null)
        {
            Selectable curSelectable = this.currentParent.GetCurrentChild();
            if (curSelectable != null)
            {
                curSelectable.SetHighlight(false);
            }
        }

        this.currentParent = null;
    }

    /// <summary>
    /// Sets the held object directly, without the camera move or rotation reset that Hold performs.
    /// </summary>
    public void TutorialSetHoldable(FloatingHoldable holdable)
    {
        this.currentFloatingHoldable = holdable;
    }

    public bool StartedOnBackFace()
    {
        return this.startedOnBackFace;
    }
}
