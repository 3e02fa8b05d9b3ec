/*
 * Acts as the scene's single input manager. Awake creates the SelectableManager, gamepad and
 * touchpad controls, and, when a prefab is assigned and the platform supports that type, gaze and
 * mouse controls. It then picks the starting control type, loads or creates the player settings
 * file, and subscribes InControl device events, which are only logged. Most public methods forward
 * to the SelectableManager or GamepadControls. The selection methods turn off highlighting
 * whenever gaze or mouse controls are the active ones, and currentControls, set only by
 * SetControlType, decides that and the rotation rules.
 */
using System;

using log4net;

using UnityEngine;

using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using Assets.Scripts.Settings.Migration;

using InControl;


// Serves as the interface with the game for the input subsystem.
public class KTInputManager : MonoBehaviour
{
    /// <summary>
    /// Relative file name passed to AbstractFileUtility for both loading and saving.
    /// </summary>
    public static readonly string PLAYER_SETTINGS_PATH = "playerSettings.xml";

    protected static ILog logger = LogManager.GetLogger(typeof(KTInputManager));

    public static KTInputManager Instance { get; protected set; }

    /// <summary>
    /// Static, so a manager created after an earlier one was destroyed starts from the last chosen
    /// type when Awake passes it to SetControlType.
    /// </summary>
    protected static ControlType currentControlType = ControlType.Gaze;

    /// <summary>
    /// Assigning null always clears the SelectableManager's selection, even when the root was
    /// already null.
    /// </summary>
    public Selectable RootSelectable
    {
        get
        {
            return rootSelectable;
        }
        set
        {
            if (rootSelectable != value)
            {
                rootSelectable = value;
            }

            // If the current hierarchy is null, clear the selection.
            if (rootSelectable == null)
            {
                SelectableManager.ClearSelection();
            }
        }
    }
    protected Selectable rootSelectable;

    public GamepadControls GamepadControls { get; protected set; }
    public GazeControls GazeControls { get; protected set; }
    public TouchpadControls TouchpadControls { get; protected set; }
    public MouseControls MouseControls { get; protected set; }
    public SelectableManager SelectableManager { get; protected set; }

    public GameObject GamepadControlsPrefab;
    public GameObject GazeControlsPrefab;
    public GameObject MouseControlsPrefab;
    public GameObject SelectableManagerPrefab;

    public PlayerSettings PlayerSettings;

    protected AbstractControls currentControls;

    public ControlType CurrentControlType
    {
        get
        {
            return currentControlType;
        }
        protected set
        {
            currentControlType = value;
        }
    }

    void Awake()
    {
        // Only one instance may exist at a time. OnDestroy resets Instance, which allows a later
        // replacement.
        if (Instance != null)
        {
            throw new Exception("Tried to instantiate a second Input Manager!");
        }

        Instance = this;

        // Created before SetControlType runs, because SetControlType reaches the current
        // selectable through SelectableManager.
        SelectableManager = (Instantiate(SelectableManagerPrefab) as GameObject).GetComponent<SelectableManager>();

        GamepadControls = (Instantiate(GamepadControlsPrefab) as GameObject).GetComponent<GamepadControls>();
        TouchpadControls = gameObject.AddComponent<TouchpadControls>();

        // These methods cost between 0.1 and 2.5 ms on the first load, so it's better to only run them if necessary.
        if (GazeControlsPrefab != null 
            && AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Gaze))
        {
            GazeControls = (Instantiate(GazeControlsPrefab) as GameObject).GetComponent<GazeControls>();
        }

        if (MouseControlsPrefab != null
            && AbstractPlatformUtil.Instance.IsControlTypeSupported(ControlType.Mouse))
        {
            MouseControls = (Instantiate(MouseControlsPrefab) as GameObject).GetComponent<MouseControls>();
        }

        // With neither a gaze nor a mouse prefab assigned, the stored type is ignored and gamepad
        // is forced.
        if (GazeControlsPrefab == null && MouseControlsPrefab == null)
        {
            SetControlType(ControlType.Gamepad);
        }
        else
        {
            // SetControlType ignores a type the platform does not support, so in that case
            // currentControls keeps its previous value.
            SetControlType(currentControlType);
        }

        // If no saved file loads, defaults are created and written.
        LoadPlayerSettings();

        // These events will fire when controllers are connected or disconnected.
        // Wait to add it here instead of the consturctor because you can't call this static class from the constructor.
        InputManager.OnDeviceAttached += OnDeviceAttached;
        InputManager.OnDeviceDetached += OnDeviceDetached;
        InputManager.OnActiveDeviceChanged += OnActiveDeviceChanged;
        // Handlers are added in Awake and removed in OnDestroy.
        InputManager.EnableXInput = true;

        // Writes the platform, every known device and the active device to the log once at
        // startup.
        LogInputStatus();
    }

    /// <summary>
    /// Removes exactly the handlers Awake added, so the static InControl events no longer call into
    /// this destroyed instance.
    /// </summary>
    void OnDestroy()
    {
        Instance = null;
        InputManager.OnDeviceAttached -= OnDeviceAttached;
        InputManager.OnDeviceDetached -= OnDeviceDetached;
        InputManager.OnActiveDeviceChanged -= OnActiveDeviceChanged;
    }

    // Moves gaze indicator and mouse raycast indicator to the camera.
    // Stupid Unity not being able to change parent of GameObject at runtime until the next Update
    public void SetPlayerController(PlayerController playerController)
    {
        if (GazeControls != null)
        {
            // Both the gaze and mouse objects are parented to the controller's active center
            // transform with zero local offset and rotation, so they follow that camera point.
            GazeControls.gameObject.transform.parent = playerController.GetActiveCenterTransform();
            GazeControls.gameObject.transform.localPosition = Vector3.zero;
            GazeControls.gameObject.transform.localRotation = Quaternion.identity;
        }

        if (MouseControls != null)
        {
            MouseControls.gameObject.transform.parent = playerController.GetActiveCenterTransform();
            MouseControls.gameObject.transform.localPosition = Vector3.zero;
            MouseControls.gameObject.transform.localRotation = Quaternion.identity;
        }
    }

    protected void LoadPlayerSettings()
    {
        PlayerSettings loadedPs;
        // When the load fails, default settings are built and saved at once, so the file exists on
        // the next launch.
        bool loaded = AbstractFileUtility.Instance.LoadFile<PlayerSettings>(PLAYER_SETTINGS_PATH, out loadedPs, true);
        if (loaded)
        {
            this.PlayerSettings = loadedPs;
        }
        else
        {
            this.PlayerSettings = new PlayerSettings();
            AbstractFileUtility.Instance.Save<PlayerSettings>(PLAYER_SETTINGS_PATH, this.PlayerSettings, true);
        }
    }

    public void SavePlayerSettings()
    {
        // Writes the current PlayerSettings field to the same path that LoadPlayerSettings reads
        // from.
        logger.Info("Saving player settings.");
        AbstractFileUtility.Instance.Save<PlayerSettings>(PLAYER_SETTINGS_PATH, this.PlayerSettings, true);
    }

    #region Device Status and Management

    protected void LogInputStatus()
    {
        logger.InfoFormat("InControl Platform: {0}", InputManager.Platform);
        logger.InfoFormat("InControl Devices: {0}", InputManager.Devices.Count);

        foreach (InputDevice device in InputManager.Devices)
        {
            logger.InfoFormat("{0} ({1}): {2}", device.Name, device.Meta, device.IsSupportedOnThisPlatform ? "Supported" : "Not Supported");
        }

        LogActiveDevice();
    }

    // "Handler to receive a notification when an input device is attached."
    protected void OnDeviceAttached(InputDevice device)
    {
        logger.InfoFormat("Device attached: {0} ({1}) [{2}] [Platform: {3}]", 
            device.Name, device.Meta, device.IsSupportedOnThisPlatform ? "Supported" : "Not Supported", InputManager.Platform); 
    }

    // "Handler to receive a notification when an input device is detached."
    protected void OnDeviceDetached(InputDevice device)
    {
        logger.InfoFormat("Device detached: {0} ({1}) [{2}] [Platform: {3}]",
            device.Name, device.Meta, device.IsSupportedOnThisPlatform ? "Supported" : "Not Supported", InputManager.Platform);
    }

    // "Handler to receive a notification when the active device changes so you don't have to poll it once a frame."
    protected void OnActiveDeviceChanged(InputDevice device)
    {
        logger.Info("Active device changed!");
        LogActiveDevice();
    }

    /// <summary>
    /// Static because it reads only InControl's static state and the static logger.
    /// </summary>
    private static void LogActiveDevice()
    {
        if (InputManager.ActiveDevice != null)
        {
            logger.InfoFormat("Active device: {0} ({1}) [{2}] [Platform: {3}]",
                InputManager.ActiveDevice.Name, InputManager.ActiveDevice.Meta,
                InputManager.ActiveDevice.IsSupportedOnThisPlatform ? "Supported" : "Not Supported", InputManager.Platform);
        }
        else
        {
            logger.InfoFormat("Active device is null! [Platform: {0}]", InputManager.Platform);
        }
    }

    #endregion

    public void SetControlType(ControlType type)
    {
        // Gaze and mouse are disabled first, and only the chosen one is re-enabled below. Gamepad
        // controls have no enable step here.
        if (GazeControls != null)
        {
            GazeControls.Disable();
        }

        if (MouseControls != null)
        {
            MouseControls.Disable();
        }

        // For an unsupported type nothing below runs, so CurrentControlType is unchanged but gaze
        // and mouse have already been disabled.
        if (AbstractPlatformUtil.Instance.IsControlTypeSupported(type))
        {
            CurrentControlType = type;
            switch (type)
            {
                case ControlType.Gaze:
                    // Switching to gaze or mouse deselects the current selectable, while switching
                    // to gamepad calls HandleSelect(false) on it instead.
                    if (GetCurrentSelectable() != null)
                    {
                        GetCurrentSelectable().HandleDeselect(null);
                    }
                    currentControls = GazeControls;
                    if (GazeControls != null)
                    {
                        GazeControls.Enable();
                    }
                    break;
                case ControlType.Gamepad:
                    // Gamepad stays the assigned controls in every mode, so Vibrate and
                    // AddInteractionPunch always go to it whatever the current type.
                    currentControls = GamepadControls;
                    if (GetCurrentSelectable() != null)
                    {
                        GetCurrentSelectable().HandleSelect(false);
                    }
                    break;
                case ControlType.Mouse:
                    if (GetCurrentSelectable() != null)
                    {
                        GetCurrentSelectable().HandleDeselect(null);
                    }
                    MouseControls.Enable();
                    currentControls = MouseControls;
                    break;
            }
        }
    }

    public float GetZoom()
    {
        return SelectableManager.GetZoom();
    }

    public Quaternion GetControlRotation()
    {
        return SelectableManager.GetControlRotation();
    }

    public Assets.Scripts.Input.FaceEnum GetActiveFace()
    {
        return SelectableManager.GetActiveFace();
    }

    public void RotateBaseObject(Quaternion startingRotation, Quaternion targetRotation, float tweenTime)
    {
        SelectableManager.RotateBaseObject(startingRotation, targetRotation, tweenTime);
    }

    public void RotateControlsToFocus(Quaternion targetRotation, float tweenTime)
    {
        SelectableManager.RotateControlsToFocus(targetRotation, tweenTime);
    }

    public void Vibrate(float duration, float intensity)
    {
        GamepadControls.Vibrate(duration, intensity);
    }

    public void AddInteractionPunch(Vector3 pointOfContact, float punchAmplitudeModifier = 1f, float punchDuration = .75f, float punchOscillationPeriod = .3f)
    {
        GamepadControls.AddInteractionPunch(pointOfContact, punchAmplitudeModifier, punchDuration, punchOscillationPeriod);
    }

    public Selectable GetCurrentSelectable()
    {
        return SelectableManager.GetCurrentSelectable();
    }

    public void Select(Selectable newSelectable)
    {
        // Same gaze-or-mouse test as SelectRootDefault and HandleCancel; only gamepad selection
        // passes highlight as true.
        bool highlight = true;
        // Don't highlight for gaze or mouse controls
        if (currentControls == GazeControls || currentControls == MouseControls)
        {
            highlight = false;
        }

        SelectableManager.Select(newSelectable, highlight, false);
    }

    public void LetGo()
    {
        SelectableManager.LetGo();
    }

    public void SelectRootDefault(bool highlight = true)
    {
        // Don't highlight for gaze or mouse controls
        if (currentControls == GazeControls || currentControls == MouseControls)
        {
            // A caller's highlight request is overridden here. The gaze tracker's selection is
            // also cleared whenever gaze or mouse is active and gaze controls exist.
            highlight = false;
            if (GazeControls != null)
            {
                GazeControls.Tracker.ClearSelection();
            }
        }

        SelectableManager.SelectRootDefault(highlight);
    }

    public void HandleCancel()
    {
        bool highlight = true;
        // Don't highlight for gaze or mouse controls
        if (currentControls == GazeControls || currentControls == MouseControls)
        {
            highlight = false;
        }

        SelectableManager.HandleCancel(highlight);
    }

    public void StopVibrate()
    {
        GamepadControls.StopVibrate();
    }

    public void LockSelection(Selectable selectable)
    {
        SelectableManager.LockSelection(selectable);
    }

    public void UnlockSelection()
    {
        SelectableManager.UnlockSelection();
    }

    public void DisableGazeControls()
    {
        if (GazeControls != null)
        {
            GazeControls.Disable();
        }
        // SetControlType disables gaze again itself, then switches to gamepad if the platform
        // supports it.
        SetControlType(ControlType.Gamepad);
    }

    public bool IsActiveController(AbstractControls controls)
    {
        // Reference comparison, so only the exact controls object assigned by SetControlType
        // counts as active.
        return (controls == currentControls);
    }

    /// <summary>
    /// Sets the selectable manager back to nothing selected
    /// </summary>
    public void ClearSelection()
    {
        // The RootSelectable setter already clears the selection when given null, and the next
        // line clears it again.
        RootSelectable = null;
        SelectableManager.ClearSelection();
    }

    public void ResetRotation()
    {
        // Delegates to whichever controls SetControlType last assigned.
        currentControls.ResetRotation();
    }

    // Don't rotate object on focus in VR, RotationCube is disabled anyway
    public bool ShouldRotateOnFocus()
    {
        // Gaze gives false. TouchpadControls is never assigned to currentControls by
        // SetControlType, so it cannot make this true.
        return (currentControls == GamepadControls || currentControls == MouseControls);
    }

    // Only push floating holdables back from camera if not VR, this is because it causes rotation issues in VR
    public bool ShouldPushFloatingHoldablesBackFromCamera()
    {
        return currentControls.ShouldPushFloatingHoldablesBackFromCamera();
    }
}
