/*
 * Drives a briefcase-style freeplay setup panel whose keypad buttons and toggle switches all edit
 * one FreeplaySettings value. Every edit clamps the value, then redraws the labels and the
 * difficulty indicator. Start loads the last saved settings unless the demo settings say to forget
 * them, wires the control events and hides the case contents. Picking the case up opens the lid
 * and shows the contents, and letting go closes it and clears the info screen. The start button
 * records the settings and hands them to GameplayState through static fields before switching to
 * gameplay.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Progression;
using Assets.Scripts.Settings;
using Events;
using log4net;
using Assets.Scripts.Missions;

public class FreeplayDevice : MonoBehaviour {

    protected static ILog logger = LogManager.GetLogger(typeof(FreeplayDevice));

    public KeypadButton TimeIncrement;
    public KeypadButton TimeDecrement;
    public TMPro.TextMeshPro TimeText;

    public KeypadButton ModuleCountIncrement;
    public KeypadButton ModuleCountDecrement;
    public TMPro.TextMeshPro ModuleCountText;

    public ToggleSwitch NeedyToggle;
    public TMPro.TextMeshPro NeedyText;

    public ToggleSwitch HardcoreToggle;
    public TMPro.TextMeshPro HardcoreText;

    public KeypadButton StartButton;

    public DifficultyIndicator DifficultyIndicator;

    public FreeplayScreen Screen;

    public List<GameObject> ObjectsToDisableOnLidClose;

    /// <summary>
    /// These bounds limit the increment and decrement clamps, so pressing past an edge leaves the
    /// count at that edge.
    /// </summary>
    public static int MIN_MODULE_COUNT = 3;
    public static int MAX_MODULE_COUNT = 11;

    public static float MIN_SECONDS_TO_SOLVE = 30;
    public static float MAX_SECONDS_TO_SOLVE = 600;
    /// <summary>
    /// Each time button press moves the time by 30 seconds, within the range of 30 to 600.
    /// </summary>
    protected static readonly float TIMER_INCREMENT = 30;

    #region Private State

    protected Animator animator;

    /// <summary>
    /// The single settings value that every control edits. StartGame gives it to ProgressionManager
    /// and to GameplayState.
    /// </summary>
    protected FreeplaySettings currentSettings;

    /// <summary>
    /// Tracks the lid. PickUp and OnLetGo flip it, and ShowContents and HideContents act only in
    /// the matching state.
    /// </summary>
    protected bool isOpen = false;

    #endregion

    #region Unity Lifecycle

    protected virtual void Start() {
        animator = GetComponent<Animator>();

        GetComponent<Selectable>().OnInteract += PickUp;

        // Attempt to load the freeplay settings from the players last game
        FreeplaySettings lastSettings = ProgressionManager.Instance.GetLastFreeplaySettings();
        // DemoManager settings may be absent, so they are null-checked first; when they are
        // absent, the last game's values are kept.
        bool forgetLastSettings = DemoManager.Instance.Settings != null && DemoManager.Instance.Settings.ForgetLastGameSettings;
        if (lastSettings != null && !forgetLastSettings) {
            currentSettings = lastSettings;
        } else {
            currentSettings = FreeplaySettings.CreateDefaultFreeplaySettings();
        }

        TimeIncrement.OnPush += IncreaseTime;
        TimeDecrement.OnPush += DecreaseTime;

        ModuleCountIncrement.OnPush += IncreaseModuleCount;
        ModuleCountDecrement.OnPush += DecreaseModuleCount;

        NeedyToggle.OnToggle += ToggleNeedy;
        HardcoreToggle.OnToggle += ToggleHardcore;

        StartButton.OnPush += StartGame;

        // Consume left/right inputs on non-directional buttons to make
        // browsing through the keypad cleaner.
        NeedyToggle.OnHandleDirection += ConsumeLeftRightInputs;
        HardcoreToggle.OnHandleDirection += ConsumeLeftRightInputs;
        StartButton.OnHandleDirection += ConsumeLeftRightInputs;

        // The toggles take their starting position from the loaded settings without raising
        // OnToggle, so startup does not rewrite the settings.
        NeedyToggle.SetInitialState(currentSettings.HasNeedy);
        HardcoreToggle.SetInitialState(currentSettings.IsHardCore);

        GetComponent<FloatingHoldable>().OnLetGo += OnLetGo;

        RefreshText();
        SetupScreen();
        // Runs while isOpen is still false, so the lid-close objects start deactivated.
        HideContents();
    }

    protected void SetupScreen() {
        // Highlighting a control switches the info screen to describe it, and highlighting the
        // start button clears the screen.
        TimeIncrement.GetComponent<Selectable>().OnHighlight += () => { Screen.CurrentState = FreeplayScreen.State.Time; };
        TimeDecrement.GetComponent<Selectable>().OnHighlight += () => { Screen.CurrentState = FreeplayScreen.State.Time; };

        ModuleCountIncrement.GetComponent<Selectable>().OnHighlight += () => { Screen.CurrentState = FreeplayScreen.State.Modules; };
        ModuleCountDecrement.GetComponent<Selectable>().OnHighlight += () => { Screen.CurrentState = FreeplayScreen.State.Modules; };

        NeedyToggle.GetComponent<Selectable>().OnHighlight += () => { Screen.CurrentState = FreeplayScreen.State.Needy; };

        HardcoreToggle.GetComponent<Selectable>().OnHighlight += () => { Screen.CurrentState = FreeplayScreen.State.Hardcore; };

        StartButton.GetComponent<Selectable>().OnHighlight += () => { Screen.CurrentState = FreeplayScreen.State.None; };
    }

    #endregion

    #region Private Methods

    protected void IncreaseTime() {
        // For example, 600 plus 30 gives 630, which the clamp brings back to 600.
        this.currentSettings.Time = Mathf.Clamp(this.currentSettings.Time + TIMER_INCREMENT, MIN_SECONDS_TO_SOLVE, MAX_SECONDS_TO_SOLVE);
        RefreshText();
    }

    protected void DecreaseTime() {
        this.currentSettings.Time = Mathf.Clamp(this.currentSettings.Time - TIMER_INCREMENT, MIN_SECONDS_TO_SOLVE, MAX_SECONDS_TO_SOLVE);
        RefreshText();
    }

    protected void EnableHardcore() {
        this.currentSettings.IsHardCore = true;
        RefreshText();
    }

    protected void DisableHardcore() {
        this.currentSettings.IsHardCore = false;
        RefreshText();
    }

    protected void IncreaseModuleCount() {
        this.currentSettings.ModuleCount = Mathf.Clamp(this.currentSettings.ModuleCount + 1, MIN_MODULE_COUNT, MAX_MODULE_COUNT);
        RefreshText();
    }

    protected void DecreaseModuleCount() {
        this.currentSettings.ModuleCount = Mathf.Clamp(this.currentSettings.ModuleCount - 1, MIN_MODULE_COUNT, MAX_MODULE_COUNT);
        RefreshText();
    }

    protected void ToggleNeedy(bool isEnabled) {
        this.currentSettings.HasNeedy = isEnabled;
        RefreshText();
    }

    protected void ToggleHardcore(bool isEnabled) {
        this.currentSettings.IsHardCore = isEnabled;
        RefreshText();
    }

    protected void RefreshText() {
        // Formats the seconds as whole minutes and two-digit seconds. For example, 150 gives 2:30
        // and 600 gives 10:00.
        System.TimeSpan t = System.TimeSpan.FromSeconds(currentSettings.Time);
        TimeText.text = string.Format("{0}:{1:00}", (int) t.TotalMinutes, t.Seconds);
        ModuleCountText.text = string.Format("{0}", this.currentSettings.ModuleCount);
        NeedyText.text = this.currentSettings.HasNeedy ? "ON" : "OFF";
        HardcoreText.text = this.currentSettings.IsHardCore ? "ON" : "OFF";
        // Reconfigured on every change, so the indicator matches the current combination.
        DifficultyIndicator.Configure(currentSettings.Time, currentSettings.ModuleCount, currentSettings.HasNeedy, currentSettings.IsHardCore);
    }

    /// <summary>
    /// The attribute also lets the start be triggered from the inspector context menu.
    /// </summary>
    [ContextMenu("Push Start Button")]
    protected void StartGame() {

        // Record this game
        ProgressionManager.Instance.RecordStartedAGame();

        // Record the settings that were created
        ProgressionManager.Instance.RecordLastFreeplaySettings(this.currentSettings);

        // Both static fields must be set before EnterGameplayState, because
        // GameplayState.EnterState reads them to generate the freeplay mission.
        GameplayState.MissionToLoad = FreeplayMissionGenerator.FREEPLAY_MISSION_ID;

        GameplayState.FreeplaySettings = this.currentSettings;

        SceneManager.Instance.EnterGameplayState(false);
    }

    protected bool ConsumeLeftRightInputs(InteractiveObject obj, BombGame.Direction direction) {
        if (direction == BombGame.Direction.Left || direction == BombGame.Direction.Right) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true on every pick-up. The lid opens only when it was closed, and the contents are
    /// shown before the animator starts opening.
    /// </summary>
    protected bool PickUp() {
        if (!isOpen) {
            isOpen = true;
            ShowContents();
            animator.SetBool("IsOpen", true);
        }
        return true;
    }

    /// <summary>
    /// Clears the screen on every release but closes the lid only if it was open. Contents are not
    /// hidden here; HideContents acts once isOpen is false.
    /// </summary>
    protected void OnLetGo() {
        Screen.CurrentState = FreeplayScreen.State.None;
        if (isOpen) {
            isOpen = false;
            animator.SetBool("IsOpen", false);
        }
    }

    public void PlayBriefcaseOpenSfx() {
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("briefcase_latch_open", transform);
    }

    public void PlayBriefcaseCloseSfx() {
        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("briefcase_latch_close", transform);
    }

    /// <summary>
    /// Does nothing while the lid is open, and null list entries are skipped.
    /// </summary>
    public void HideContents() {
        if (!isOpen) {
            if (ObjectsToDisableOnLidClose != null) {
                foreach (GameObject obj in ObjectsToDisableOnLidClose) {
                    if (obj != null) {
                        obj.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Re-activates the objects, then reconfigures the indicator and labels. Nothing happens while
    /// closed or when the list is null.
    /// </summary>
    public void ShowContents() {
        if (isOpen) {
            if (ObjectsToDisableOnLidClose != null) {
                foreach (GameObject obj in ObjectsToDisableOnLidClose) {
                    if (obj != null) {
                        obj.SetActive(true);
                    }
                }
                DifficultyIndicator.Configure(currentSettings.Time, currentSettings.ModuleCount, currentSettings.HasNeedy, currentSettings.IsHardCore);
                RefreshText();
            }
        }
    }

    #endregion

}
