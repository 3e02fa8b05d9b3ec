/*
 * Reads the active InControl device each frame and turns it into several actions: rotating the
 * held object, glancing the camera, stepping the selection by direction, zooming, interacting,
 * cancelling and rumbling. Most of the work is handed to the SelectableManager cached in Start, so
 * Start must run before Update can use it. Input only takes effect while KTInputManager reports
 * this as the active controller; otherwise pressing Action1 or Action2 switches the control type
 * to Gamepad. Vibration is a countdown shared by Vibrate, AddInteractionPunch and HandleVibrate,
 * and HandleVibrate runs at the top of every Update whether or not this controller is active.
 */
using Assets.Scripts.Input;
using InControl;
using log4net;
using UnityEngine;

public class GamepadControls : AbstractControls
{
    public enum RotateModeEnum
    {
        // Free axis rotation
        Free,
        // Pod racing style tilt control
        SnapTilt,
        // Free horizontal spinning; snapping vertical control
        FreeHorizontalSnapVertical,
    }

    /// <summary>
    /// Picks which rotation handler Update feeds with the right stick; while zooming, the handler
    /// receives zeros.
    /// </summary>
    public RotateModeEnum RotateMode;
    /// <summary>
    /// Used three ways: Free mode scales it by deltaTime, FreeHorizontalSnapVertical by 60 ×
    /// deltaTime (degrees per 60 fps frame), and SnapTilt uses it as a lerp rate.
    /// </summary>
    public float RotateSpeed = 9f;
    public float TiltSpeed = 12f;
    /// <summary>
    /// Full vertical stick targets this many degrees of X tilt in FreeHorizontalSnapVertical, and
    /// the tilt is clamped to ± this value.
    /// </summary>
    public float TiltLimitDegrees = 95f;
    /// <summary>
    /// Lerp rate that returns the un-driven tilt axis, or both axes with no input, to zero in
    /// SnapTilt.
    /// </summary>
    public float SnapBackTiltSpeed = 6f;
    public float ZoomSpeed = 1f;
    /// <summary>
    /// Overwritten in Start by GetZoomLimit; Update clamps SelectableManager.Zoom to the range 0 to
    /// ZoomLimit.
    /// </summary>
    public float ZoomLimit = 0.5f;
    public float BaseViewRotateSpeed = 5f;

    /// <summary>
    /// Set on an Action1 press and cleared on release or on an Action2 press; while set,
    /// FreeHorizontalSnapVertical limits how far the spin can go.
    /// </summary>
    protected bool isButtonHeld;
    /// <summary>
    /// Stick deflection must exceed ±0.5 before GetDirection reports a direction.
    /// </summary>
    protected float threshold = 0.5f;
    /// <summary>
    /// Camera glance state carried between frames; each frame CalculateAxis updates it from the
    /// previous value.
    /// </summary>
    protected float horizontalViewRotValue;
    protected float verticalViewRotValue;
    protected InteractiveObject currentMouseInteractiveObject;
    /// <summary>
    /// Direction from the previous frame, so HandleDirectionChange fires once per new deflection
    /// rather than every frame.
    /// </summary>
    protected BombGame.Direction currentDirection;
    /// <summary>
    /// Remaining rumble seconds, reduced by deltaTime in HandleVibrate; it may go below zero, which
    /// counts as no rumble.
    /// </summary>
    protected float vibrateDuration;
    protected float vibrateIntensity;
    protected SelectableManager selectableManager;
    protected KTInputManager inputManager;

    protected static ILog logger = LogManager.GetLogger("Input");

    /// <summary>
    /// Caches the singleton input manager and its SelectableManager; Update dereferences both, so
    /// it relies on this having run.
    /// </summary>
    void Start()
    {
        currentDirection = BombGame.Direction.None;
        ZoomLimit = GetZoomLimit();
        isButtonHeld = false;
        selectableManager = KTInputManager.Instance.SelectableManager;
        inputManager = KTInputManager.Instance;
    }

    /// <summary>
    /// Always returns 0, which with the clamp in Update holds Zoom at 0.
    /// </summary>
    protected float GetZoomLimit()
    {
        return 0;
    }

    void Update()
    {
        // Vibration timer if vibration is queued for execution
        HandleVibrate();

        // Everything below applies only while this is the controller the input manager treats as
        // active.
        if (inputManager.IsActiveController(this))
        {
            // Any trigger pulled or bumper held counts as zooming, which hands the right stick
            // from object rotation to camera glance.
            bool isZooming = InputManager.ActiveDevice.RightTrigger.Value > 0 ||
                             InputManager.ActiveDevice.RightBumper.IsPressed ||
                             InputManager.ActiveDevice.LeftTrigger.Value > 0 ||
                             InputManager.ActiveDevice.LeftBumper.IsPressed;

            float rightStickHorizontal = InputManager.ActiveDevice.RightStick.X;
            float rightStickVertical = InputManager.ActiveDevice.RightStick.Y;

            // While the manager is rotating to focus, stick rotation of the held object is
            // skipped; camera, selection and zoom still run.
            if (!selectableManager.IsRotatingToFocus())
            {
                float rightStickHorizontalFinal = isZooming ? 0 : rightStickHorizontal;
                float rightStickVerticalFinal = isZooming ? 0 : rightStickVertical;

                switch (RotateMode)
                {
                    // Rotate the Holdable inside the focusable space to spin and Y/X axis like a pod racer
                    case RotateModeEnum.SnapTilt:
                        HandleSnapTiltRotation(rightStickHorizontalFinal, rightStickVerticalFinal);
                        break;
                    // Rotate the Holdable freely across the X and Y axes while snapping the Holdable X back to vertical
                    case RotateModeEnum.FreeHorizontalSnapVertical:
                        HandleFreeHorizontalSnapVerticalRotation(rightStickHorizontalFinal, rightStickVerticalFinal);
                        break;
                    // Freely rotate the Holdable
                    case RotateModeEnum.Free:
                        // Free mode uses only the horizontal stick axis; vertical is ignored here.
                        selectableManager.HandleFreeRotation(rightStickHorizontalFinal*RotateSpeed*Time.deltaTime);
                        break;
                }
            }

            // Rotate the camera around the bomb
            HandleViewRotation(!isZooming);
            selectableManager.HandleFaceSelection(/*showHighlight*/true);
            
            // Left-joy as selection wheel
            float selectionVertical      = InputManager.ActiveDevice.Direction.Y;
            float selectionHorizontal    = InputManager.ActiveDevice.Direction.X;

            // Vertical is tested before horizontal, so a diagonal such as (0.7, 0.7) yields Up.
            BombGame.Direction direction = GetDirection(selectionVertical, selectionHorizontal);
            if (direction != currentDirection)
            {
                // A return to None causes no call, but currentDirection is still updated below, so
                // the next deflection fires again.
                if (direction != BombGame.Direction.None)
                {
                    selectableManager.HandleDirectionChange(direction);
                    logger.DebugFormat("Selecting based on direction input (dir: {0}, curDir: {1})", direction, currentDirection);
                }
            }

            // Zoom code
            float zoomInValue = InputManager.ActiveDevice.LeftTrigger.Value;
            float zoomOutValue = InputManager.ActiveDevice.RightTrigger.Value;
            // The right trigger raises Zoom and the left lowers it; for example, the right trigger
            // fully held with ZoomSpeed 1 at 60 fps adds about 0.0167 per frame before clamping.
            selectableManager.Zoom += ((zoomOutValue - zoomInValue) * ZoomSpeed) * Time.deltaTime;

            // Clamp zoom
            if (selectableManager.Zoom < 0f)
            {
                selectableManager.Zoom = 0f;
            }
            if (selectableManager.Zoom > ZoomLimit)
            {
                selectableManager.Zoom = ZoomLimit;
            }

            // The current selectable also receives the raw left-stick values every frame, in
            // addition to the direction steps above.
            Selectable currentSelectable = KTInputManager.Instance.GetCurrentSelectable();
            if (currentSelectable != null)
            {
                inputManager.GetCurrentSelectable().HandleAnalog(selectionHorizontal, selectionVertical);
            }

            // Stored only after the comparison above has used the old value.
            currentDirection = direction;

            // Interactions
            if (InputManager.ActiveDevice.Action1.WasPressed)
            {
                // Recorded before HandleInteract so the spin limit in FreeHorizontalSnapVertical
                // applies from this frame on.
                isButtonHeld = true;
                selectableManager.HandleInteract(true); // Short/long button hold
            }
            if (InputManager.ActiveDevice.Action1.WasReleased)
            {
                isButtonHeld = false;
                // Interaction end goes to whatever is selected at release time, which may differ
                // from what was pressed.
                if (inputManager.GetCurrentSelectable() != null)
                {
                    inputManager.GetCurrentSelectable().OnInteractEnded();
                }
            }

            // Cancelling
            if (InputManager.ActiveDevice.Action2.WasPressed)
            {
                // Cancel also ends any held state, so a later release has no spin limit left to
                // undo.
                isButtonHeld = false;
                selectableManager.HandleCancel(true);
            }
        }
        else if (InputManager.ActiveDevice.Action1.WasPressed || InputManager.ActiveDevice.Action2.WasPressed)
        {
            // An inactive gamepad claims control on its first face-button press; that press is not
            // also acted on this frame.
            KTInputManager.Instance.SetControlType(ControlType.Gamepad);
        }
    }

    /// <summary>
    /// The vertical stick sets a target X tilt of stick × TiltLimitDegrees, negated once for
    /// inverted controls and again when the hold started on the back face, and the current tilt
    /// lerps toward it. The horizontal stick changes the spin, which is wrapped once into 0–360.
    /// For example, spin 5 with full right stick, RotateSpeed 9 and dt 1/60 moves by 9, giving -4
    /// and then 356.
    /// </summary>
    private void HandleFreeHorizontalSnapVerticalRotation(float rightStickHorizontal, float rightStickVertical)
    {
        Vector3 targetTiltEulerAngles = new Vector3(rightStickVertical*TiltLimitDegrees*(KTInputManager.Instance.PlayerSettings.InvertTiltControls ? -1 : 1), 0f, 0f);

        targetTiltEulerAngles *= selectableManager.StartedOnBackFace() ? -1 : 1;

        Vector3 tiltEulerAngles = selectableManager.GetHeldObjectTiltEulerAngles();
        tiltEulerAngles.x = Mathf.Lerp(tiltEulerAngles.x, targetTiltEulerAngles.x, TiltSpeed * Time.deltaTime);

        float horizontalMovement = rightStickHorizontal * RotateSpeed * Time.deltaTime * 60f;
        float curSpin = selectableManager.GetZSpin();
        float origZSpin = curSpin;
        curSpin -= horizontalMovement;
        if (curSpin > 360f)
        {
            //Cap it at 360 to 0 - Essentially makes a full barrel rotation (=
            curSpin -= 360f;
        }
        else if (curSpin < 0f)
        {
            //Same but in reverse
            curSpin += 360f;
        }

        //Take the holding state of the button into account
        if (isButtonHeld)
        {
            // With the button held on the front face, spin above 270 is clamped to 290–360 and
            // spin below 100 to 0–70; spin between 100 and 270 is left alone. Any other face
            // clamps to 110–250. For example, front-face spin 280 becomes 290.
            if (selectableManager.GetActiveFace() == FaceEnum.Front)
            {
                if (curSpin > 270f)
                {
                    //complete curSpin to targetValZ = 360...
                    curSpin = Mathf.Clamp(curSpin, 270f + 20f, 360f);
                }
                else if (curSpin < 100f)
                {
                    //complete curSpin to targetValZ = 0
                    curSpin = Mathf.Clamp(curSpin, 0f, 70f);
                }
            }
            else
            {
                curSpin = Mathf.Clamp(curSpin, 90f + 20f, 250f);
            }
        }

        tiltEulerAngles.x = Mathf.Clamp(tiltEulerAngles.x, -TiltLimitDegrees, TiltLimitDegrees);
        // Z tilt moves by the spin change actually applied after wrapping and clamping. From 5 to
        // 356, z gains 351, which as an Euler angle matches turning by -9.
        tiltEulerAngles.z -= origZSpin - curSpin;
        
        Quaternion tiltRotationTarget = Quaternion.Euler(tiltEulerAngles);

        // The tilt and the spin are written back so the next frame starts from this frame's
        // result.
        selectableManager.SetHeldObjectTiltEulerAngles(tiltEulerAngles);
        selectableManager.SetZSpin(curSpin);
        // Tilt is applied on top of the base holder rotation rather than replacing it.
        selectableManager.SetHeldObjectRotation(selectableManager.GetBaseHeldObjectTransform().rotation * tiltRotationTarget);
    }

    /// <summary>
    /// Calculate the rotation to achieve the pod-racing 'blade tilting' turn of the holdable
    /// Also sets the rotation-values
    /// </summary>
    private void HandleSnapTiltRotation(float rightStickHorizontal, float rightStickVertical)
    {
        Vector3 targetTiltEulerAngles = Vector3.zero;
        Vector3 tiltEulerAngles = selectableManager.GetHeldObjectTiltEulerAngles();

        // Only one axis is driven at a time; the other lerps back to zero at SnapBackTiltSpeed.
        if (rightStickHorizontal != 0 || rightStickVertical != 0)
        {
            //quick: which axis are we tilting? majority axis wins
            if (Mathf.Abs(rightStickVertical) > Mathf.Abs(rightStickHorizontal))
            {
                //X-Tilt
                targetTiltEulerAngles.x = (rightStickVertical * 90f);

                // Full stick targets 90 degrees; RotateSpeed acts as a lerp rate here, not as
                // degrees per second.
                tiltEulerAngles.x = Mathf.Lerp(tiltEulerAngles.x, targetTiltEulerAngles.x, RotateSpeed * Time.deltaTime);
                tiltEulerAngles.z = Mathf.Lerp(tiltEulerAngles.z, 0f, SnapBackTiltSpeed * Time.deltaTime);
            }
            else
            {
                //Z-Tilt!
                targetTiltEulerAngles.z = (rightStickHorizontal * 90f);

                tiltEulerAngles.x = Mathf.Lerp(tiltEulerAngles.x, 0f, SnapBackTiltSpeed * Time.deltaTime);
                tiltEulerAngles.z = Mathf.Lerp(tiltEulerAngles.z, targetTiltEulerAngles.z, RotateSpeed * Time.deltaTime);
            }
        }
        else
        {
            // With the stick centred, both axes ease back toward zero together.
            tiltEulerAngles = Vector3.Lerp(tiltEulerAngles, Vector3.zero, SnapBackTiltSpeed * Time.deltaTime);
        }

        //clamp: lets only tilt till 90'
        tiltEulerAngles.x = Mathf.Clamp(tiltEulerAngles.x, -90f, 90f);
        // The clamps keep both axes within ±90 even if the lerps overshoot at large deltaTime.
        tiltEulerAngles.z = Mathf.Clamp(tiltEulerAngles.z, -90f, 90f);

        selectableManager.SetHeldObjectTiltEulerAngles(tiltEulerAngles);

        Quaternion tiltRotationTarget = Quaternion.Euler(tiltEulerAngles);
        // The combined result is base rotation × tilt, the same order as in the other handlers.
        selectableManager.SetHeldObjectRotation(selectableManager.GetBaseHeldObjectTransform().rotation * tiltRotationTarget);
    }

    /// <summary>
    /// Handles rotation of the camera
    /// </summary>
    protected void HandleViewRotation(bool onlyRecenter)
    {
        // Does nothing until a SceneManager exists, so the glance state stays unchanged before
        // then.
        if (SceneManager.Instance != null)
        {
            float horizontal = onlyRecenter ? 0 : InputManager.ActiveDevice.RightStick.X;
            // Vertical stick is negated so pushing up glances the camera in the opposite axis
            // sign.
            float vertical = onlyRecenter ? 0 : InputManager.ActiveDevice.RightStick.Y * -1;

            horizontalViewRotValue = CameraGlance.CalculateAxis(horizontalViewRotValue, horizontal, BaseViewRotateSpeed);
            verticalViewRotValue = CameraGlance.CalculateAxis(verticalViewRotValue, vertical, BaseViewRotateSpeed);

            SceneManager.Instance.PlayerController.RotateCamera(horizontalViewRotValue, verticalViewRotValue);
        }
    }

    /// <summary>
    /// Amplitude is 5 × the modifier and is applied only when a floating holdable exists; rumble is
    /// queued either way. With defaults, that is 0.15 s of rumble at intensity 5.
    /// </summary>
    public void AddInteractionPunch(Vector3 pointOfContact, float punchAmplitudeModifier = 1, float punchDuration = 0.75f, float punchOscillationPeriod = 0.3f)
    {
        if (selectableManager.GetCurrentFloatingHoldable() != null)
        {
            float punchAmplitude = 5f;
            float modifiedPunchAmplitude = punchAmplitude * punchAmplitudeModifier;


            selectableManager.GetCurrentFloatingHoldable().AddInteractionPunch(pointOfContact, modifiedPunchAmplitude, punchDuration, punchOscillationPeriod);
        }

        Vibrate(punchDuration / 5f, punchAmplitudeModifier * 5);
    }

    /// <summary>
    /// Checks Up, Down, Right and Left in that order and returns None inside the ±threshold dead
    /// zone.
    /// </summary>
    private BombGame.Direction GetDirection(float selectionVertical, float selectionHorizontal)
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

    #region ControllerVibration

    /// <summary>
    /// A longer request replaces both the duration and the intensity, while a shorter one can only
    /// raise the intensity. For example, 0.3 s left at 2 followed by a request of 0.1 s at 5 gives
    /// 0.3 s at 5.
    /// </summary>
    public void Vibrate(float duration, float intensity)
    {
        if (duration > vibrateDuration)
        {
            vibrateDuration = duration;
            vibrateIntensity = intensity;
        }
        else if (vibrateIntensity < intensity)
        {
            vibrateIntensity = intensity;
        }
    }

    /// <summary>
    /// Clears the countdown and sends zero vibration to the active device.
    /// </summary>
    public void StopVibrate()
    {
        vibrateDuration = 0;
        InputManager.ActiveDevice.Vibrate(0);
    }

    /// <summary>
    /// Called every frame; while gamepad control has time remaining, it re-sends the intensity each
    /// frame if rumble is enabled, and otherwise it sends a stop.
    /// </summary>
    public void HandleVibrate()
    {
        vibrateDuration -= Time.deltaTime;

        if (KTInputManager.Instance.CurrentControlType == ControlType.Gamepad && vibrateDuration > 0)
        {
            if (KTInputManager.Instance.PlayerSettings.RumbleEnabled)
            {
                InputManager.ActiveDevice.Vibrate(vibrateIntensity);
            }
        }
        else
        {
            StopVibrate();
        }
    }

    #endregion ControllerVibration

    /// <summary>
    /// Gamepad rotation keeps no target state here, so there is nothing to reset.
    /// </summary>
    public override void ResetRotation()
    { }

    public override bool ShouldPushFloatingHoldablesBackFromCamera() { return true; }
}
