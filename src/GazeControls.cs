/*
 * Drives gaze control: GazeTracker decides what the user is looking at and calls Select or
 * Deselect, while touchpad events wired in Awake trigger interact, cancel, the crosshair's
 * long-press timer and swipes. A swipe does not rotate anything directly; it moves
 * targetTiltEulerAngles to the next bracket angle. HandleRotation, run each frame while this is
 * the active controller, then lerps the held object toward that target. ResetRotation clears the
 * target and picks the spin offset for the active face.
 */
using Assets.Scripts.Input;
using UnityEngine;

public class GazeControls : AbstractControls
{
    public GazeTracker Tracker;
    public Crosshair Crosshair;
    protected SelectableManager selectableManager;

    /// <summary>
    /// The gazed selectable that this class highlights, set through Select and cleared through
    /// Deselect.
    /// </summary>
    protected Selectable currentSelectable;
    /// <summary>
    /// Swipe target: x holds vertical tilt and z holds spin; HandleRotation chases it.
    /// </summary>
    protected Vector3 targetTiltEulerAngles;
    /// <summary>
    /// Spin offset for the face the hold started on: 0 for front and 180 for rear.
    /// </summary>
    protected float origZSpin;

    /// <summary>
    /// Both arrays must stay ascending, because the swipe loops in HandleSwipe walk them as sorted
    /// brackets.
    /// </summary>
    protected float[] horizontalEulerAngles = { -180f, -90f, 0, 90f, 180f };
    protected float[] verticalEulerAngles = { -90f, 0f, 90f };

    // Holdables whose rotation is restricted need more fine-grained control, can only move on a smaller range,
    // and cannot rotate through 180 degrees
    protected float[] restrictedHorizontalEulerAngles = { -30f, 0f, 30f };
    protected float[] restrictedVerticalEulerAngles = { -45f, 0f, 45f };

    protected BombGame.Direction currentDirection = BombGame.Direction.None;

    protected float threshold = 0.5f;

    /// <summary>
    /// Both speeds are lerp rates multiplied by deltaTime in HandleRotation.
    /// </summary>
    protected float rotateSpeed = 5f;
    protected float restrictedRotateSpeed = 10f;
   

    /// <summary>
    /// Needs KTInputManager.Instance and its TouchpadControls to already exist; each swipe event is
    /// mapped to HandleSwipe with a fixed direction.
    /// </summary>
    protected void Awake()
    {
        selectableManager = KTInputManager.Instance.SelectableManager;
        TouchpadControls touchpadControls = KTInputManager.Instance.TouchpadControls;
        touchpadControls.OnTapDown += Interact;
        touchpadControls.OnTapUp += InteractEnded;

        touchpadControls.OnBackShortPress += HandleBackButtonPress;
        touchpadControls.OnBackLongPressCharging += HandleBackButtonLongPressCharging;
        touchpadControls.OnBackLongPressChargeEnd += HandleBackButtonLongPressChargeEnd;
        touchpadControls.OnSwipeLeft += () => HandleSwipe(BombGame.Direction.Left);
        touchpadControls.OnSwipeRight += () => HandleSwipe(BombGame.Direction.Right);
        touchpadControls.OnSwipeDown += () => HandleSwipe(BombGame.Direction.Down);
        touchpadControls.OnSwipeUp += () => HandleSwipe(BombGame.Direction.Up);
    }

    /// <summary>
    /// Rotation is driven only while this controller is active; touchpad handlers do their own
    /// activity checks.
    /// </summary>
    protected void Update()
    {
        if (KTInputManager.Instance.IsActiveController(this))
        {
            HandleRotation();
        }
    }

    #region ActivateDeactivateGazeControls
    /// <summary>
    /// Turns on the crosshair reticule and the tracker that feeds Select and Deselect.
    /// </summary>
    public void Enable()
    {
        Crosshair.EnableCrosshairReticule();
        Tracker.gameObject.SetActive(true);
    }

    /// <summary>
    /// Deactivates only this GameObject; the tracker and crosshair keep their state.
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
    }
    #endregion ActivateDeactivateGazeControls

    #region GazeInputScaffold
    /// <summary>
    /// Lerps the held object towards the target tilt and updates its spin
    /// </summary>
    protected void HandleRotation()
    {
        Vector3 rotation = selectableManager.GetHeldObjectTiltEulerAngles();

        // Unwraps the current spin to lie within 180 degrees of the target so the lerp takes the
        // short way. For example, target 180 and current -170 gives a difference of 350, so
        // current becomes 190 and the turn is 10 degrees.
        if (targetTiltEulerAngles.z - rotation.z > 180f)
        {
            rotation.z += 360f;
        }

        if (targetTiltEulerAngles.z - rotation.z < -180f)
        {
            rotation.z -= 360f;
        }

        float speed = rotateSpeed;
        // For a holdable with restricted rotation, once an axis comes within 5 degrees of its
        // target, that target resets to 0. A swipe therefore nudges the object and then lets it
        // settle back; for example, target z 30 reached at 26 becomes 0.
        if (selectableManager != null && selectableManager.GetCurrentFloatingHoldable() != null && selectableManager.GetCurrentFloatingHoldable().RestrictRotation)
        {
            if (Mathf.Abs(targetTiltEulerAngles.z - rotation.z) < 5)
            {
                targetTiltEulerAngles.z = 0;
            }

            if (Mathf.Abs(targetTiltEulerAngles.x - rotation.x) < 5)
            {
                targetTiltEulerAngles.x = 0;
            }
            speed = restrictedRotateSpeed;
        }

        Vector3 targetTiltEulerAnglesRespectingFace = new Vector3(targetTiltEulerAngles.x, 0f, 0f);
        // Vertical tilt is negated when the hold started on the back face, matching the gamepad
        // handler.
        targetTiltEulerAnglesRespectingFace *= (selectableManager.StartedOnBackFace() ? -1 : 1);
        rotation.x = Mathf.Lerp(rotation.x, targetTiltEulerAnglesRespectingFace.x, speed * Time.deltaTime);
        rotation.z = Mathf.Lerp(rotation.z, targetTiltEulerAngles.z, speed * Time.deltaTime);

        selectableManager.SetHeldObjectTiltEulerAngles(rotation);

        selectableManager.SetHeldObjectRotation(selectableManager.GetBaseHeldObjectTransform().rotation * Quaternion.Euler(rotation));
        // Spin is reported as the swipe target plus the face offset; for example, a rear-face
        // target of 90 reports 270.
        selectableManager.SetZSpin(targetTiltEulerAngles.z + origZSpin);

        // Do face -> swipe detection for 360-degree BombHolderLegacy-like spinner for front/back selection
        selectableManager.HandleFaceSelection(false);
    }

    public void Select(Selectable selectable)
    {
        // Ignored when there is no root selectable or the same one is gazed again, so repeated
        // calls from the tracker do not re-select.
        if (KTInputManager.Instance.RootSelectable != null && selectable != currentSelectable)
        {
            if (currentSelectable != null)
            {
                currentSelectable.SetHighlight(false);
            }

            currentSelectable = selectable;
            // The previous highlight is cleared before the new selectable handles selection.
            currentSelectable.HandleSelect(true);
        }
    }

    public void Deselect()
    {
        if (currentSelectable != null)
        {
            currentSelectable.SetHighlight(false);
            currentSelectable = null;
        }
    }
    #endregion GazeInputScaffold

    #region InputActions
    /// <summary>
    /// Acts only when this is active, a root exists and something is gazed. The order matters:
    /// ClearSelection ends in Deselect, which nulls currentSelectable, so Select must take it
    /// first.
    /// </summary>
    public void Interact()
    {
        if (KTInputManager.Instance.IsActiveController(this) && KTInputManager.Instance.RootSelectable != null && currentSelectable != null)
        {
            KTInputManager.Instance.Select(currentSelectable);
            Tracker.ClearSelection();
            // Tell Selectable Manager that we're pressing interact
            KTInputManager.Instance.SelectableManager.HandleInteract(false);
        }
    }

    /// <summary>
    /// Ends interaction on the SelectableManager's current selectable, not the gazed one; when
    /// inactive, a tap release instead switches control to Gaze.
    /// </summary>
    public void InteractEnded()
    {
        if (KTInputManager.Instance.IsActiveController(this))
        {
            Selectable selectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();
            if (selectable != null)
            {
                selectable.OnInteractEnded();
            }
        }
        else
        {
            KTInputManager.Instance.SetControlType(ControlType.Gaze);
        }
    }

    /// <summary>
    /// Clears the gaze selection before cancelling so the next frame re-picks from scratch.
    /// </summary>
    public void HandleBackButtonPress()
    {
        if (KTInputManager.Instance.IsActiveController(this))
        {
            Tracker.ClearSelection();
            selectableManager.HandleCancel(false);
        }
    }

    /// <summary>
    /// Shows the crosshair timer with cutoff 1 − percentage. Once in Timer mode, the crosshair
    /// leaves it only for FadeOut.
    /// </summary>
    public void HandleBackButtonLongPressCharging(float percentage)
    {
        Crosshair.SwitchRenderMode(global::Crosshair.CrosshairModeEnum.Timer);
        Crosshair.UpdateCursorTimer(percentage);    
    }

    /// <summary>
    /// FadeOut is the mode that can end Timer mode, so this closes the long-press display.
    /// </summary>
    public void HandleBackButtonLongPressChargeEnd()
    {
        Crosshair.SwitchRenderMode(global::Crosshair.CrosshairModeEnum.FadeOut);
    }

    public void HandleSwipe(BombGame.Direction direction)
    {
        float[] horizontalAngles;
        float[] verticalAngles;

        // A missing floating holdable converts to false here, which selects the restricted
        // brackets.
        if (selectableManager.GetCurrentFloatingHoldable() && !selectableManager.GetCurrentFloatingHoldable().RestrictRotation)
        {
            horizontalAngles = horizontalEulerAngles;
            verticalAngles = verticalEulerAngles;
        }
        else
        {
            horizontalAngles = restrictedHorizontalEulerAngles;
            verticalAngles = restrictedVerticalEulerAngles;
        }

        // A working copy, so the ±360 wrap below changes the search value without touching the
        // stored target.
        Vector3 currentRotation = new Vector3(targetTiltEulerAngles.x, targetTiltEulerAngles.y, targetTiltEulerAngles.z);

        // Inversion swaps up and down swipes; the target keeps the tilt as it is shown.
        if (KTInputManager.Instance.PlayerSettings.InvertTiltControls && (direction == BombGame.Direction.Up || direction == BombGame.Direction.Down))
        {
            direction = direction == BombGame.Direction.Up ? BombGame.Direction.Down : BombGame.Direction.Up;
        }

        switch (direction)
        {
            // Moves to the largest bracket strictly below the current spin. For example,
            // unrestricted z 0 gives -90, and z -180 wraps to 180 and gives 90. If nothing lies
            // below, as with restricted z -30, the target stays put.
            case BombGame.Direction.Left:
                // Get the lowest bracketting euler angles
                float val = horizontalAngles[0];
                for (int i = 0; i < horizontalAngles.Length; i++)
                {
                    if (currentRotation.z <= -180 && !selectableManager.GetCurrentFloatingHoldable().RestrictRotation)
                    {
                        currentRotation.z += 360;
                    }
                    if (currentRotation.z > horizontalAngles[i])
                    {
                        val = horizontalAngles[i];
                    }
                    else
                    {
                        targetTiltEulerAngles.z = val;
                        break;
                    }
                }
                break;

            // Mirror of Left, moving to the smallest bracket strictly above. For example,
            // unrestricted z 180 wraps to -180 and gives -90.
            case BombGame.Direction.Right:
                // Get the highest bracketting euler angles
                val = horizontalAngles[horizontalAngles.Length - 1];
                for (int i = horizontalAngles.Length - 1; i >= 0; i--)
                {
                    if (currentRotation.z >= 180 && !selectableManager.GetCurrentFloatingHoldable().RestrictRotation)
                    {
                        currentRotation.z -= 360;
                    }
                    if (currentRotation.z < horizontalAngles[i])
                    {
                        val = horizontalAngles[i];
                    }
                    else
                    {
                        targetTiltEulerAngles.z = val;
                        break;
                    }
                }
                break;

            // Vertical tilt never wraps, so at the top bracket (90 or 45) the loop breaks at once
            // and the target keeps that value.
            case BombGame.Direction.Up:
                // Get the highest bracketting euler angles
                float valX = verticalAngles[verticalAngles.Length - 1];
                for (int i = verticalAngles.Length - 1; i >= 0; i--)
                {
                    if (currentRotation.x < verticalAngles[i])
                    {
                        valX = verticalAngles[i];
                    }
                    else
                    {
                        targetTiltEulerAngles.x = valX;
                        break;
                    }
                }
                break;

            // Down mirrors Up, so at the lowest bracket the target is unchanged.
            case BombGame.Direction.Down:
                // Get the lowest bracketting euler angles
                valX = verticalAngles[0];
                for (int i = 0; i < verticalAngles.Length; i++)
                {
                    if (currentRotation.x > verticalAngles[i])
                    {
                        valX = verticalAngles[i];
                    } else
                    {
                        targetTiltEulerAngles.x = valX;
                        break;
                    }
                }
                break;

            // None leaves the target as it is.
            default:
                return;
        }
    }

    /// <summary>
    /// Same priority as the gamepad version: Up, Down, Right, Left, otherwise None.
    /// </summary>
    protected BombGame.Direction GetDirection(float selectionVertical, float selectionHorizontal)
    {
        if (selectionVertical > 0 + threshold) // Up
        {
            return BombGame.Direction.Up;
        }
        if (selectionVertical < 0 - threshold) // Down
        {
            return BombGame.Direction.Down;
        }
        if (selectionHorizontal > 0 + threshold) // Right
        {
            return BombGame.Direction.Right;
        }
        if (selectionHorizontal < 0 - threshold) // Left
        {
            return BombGame.Direction.Left;
        }
        return BombGame.Direction.None;
    }
    #endregion InputActions

    #region AbstractControlsOverrides
    public override void ResetRotation()
    {
        targetTiltEulerAngles = new Vector3(0, 0, 0);
        origZSpin = 0f;
        // The rear face starts the spin offset at 180 so the reported spin matches the face being
        // shown.
        if (selectableManager.GetActiveFace() == FaceEnum.Rear)
        {
            origZSpin = 180f;
        }

    }

    public override bool ShouldPushFloatingHoldablesBackFromCamera()
    {
        // Returns false only for a present holdable with restricted rotation; a missing manager or
        // holdable gives true.
        return !(selectableManager != null &&
               selectableManager.GetCurrentFloatingHoldable() != null &&
               selectableManager.GetCurrentFloatingHoldable().RestrictRotation);
    }
    #endregion AbstractControlsOverrides
}
