/*
 * Shared behaviour for the game-overview screen. Subclasses supply the buttons and the state
 * property. This base class claims input focus when selection starts and watches each frame for a
 * back press or a wrong-input signal. When the screen finishes, it records the overview as watched
 * and leaves by a route chosen from the current state. Both the back press and the subclass
 * buttons leave through Finish.
 */
using Assets.Scripts;
using Assets.Scripts.Missions;
using Assets.Scripts.Manual;
using Assets.Scripts.Progression;
using InControl;
using TMPro;
using UnityEngine;
using DarkTonic.MasterAudio;

public abstract class LearnMoreScreen : MenuScreen
{
    protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(LearnMoreScreen));

    public enum State
    {
        FirstShowing,
        LearnMore,
        FromSetupRoom
    }
    /// <summary>
    /// Stays LearnMore until a caller sets CurrentState. The subclass setters also refresh the
    /// button presentation when they store a new value here.
    /// </summary>
    protected State currentState = State.LearnMore;

    public TextMeshPro NextButtonText;

    /// <summary>
    /// Implementations store the value into currentState and update their button labels or layout
    /// to match it.
    /// </summary>
    public abstract State CurrentState { get; set; }

    protected abstract void SetupButtons(Selectable buttonParent);

    protected override void Awake()
    {
        base.Awake();

        // Buttons are wired once, in Awake, with this object's Selectable as the parent that holds
        // the button children.
        this.SetupButtons(this.GetComponent<Selectable>());
    }

    public override void SetupSelection()
    {
        base.SetupSelection();

        // The focus root becomes this screen's Selectable, so controller navigation starts among
        // its buttons.
        KTInputManager.Instance.RootSelectable = this.GetComponent<Selectable>();
        KTInputManager.Instance.SelectRootDefault(true);
    }

    public override void ReleaseSelection()
    {
        base.ReleaseSelection();
        // Cleared only after base.ReleaseSelection, which deactivates the child areas of whatever
        // root is still set at that moment.
        KTInputManager.Instance.RootSelectable = null;
    }

    protected override void Update()
    {
        base.Update();

        if (this.selectionActive)
        {
            // Action2 jumps straight to Finish, except on the first showing, where the onboarding
            // sequence must be stepped through.
            if ((this.currentState != State.FirstShowing) && (InputManager.ActiveDevice.Action2.WasPressed))
            {
                this.Finish();
            }
            else if ((KTInputManager.Instance.CurrentControlType != Assets.Scripts.Input.ControlType.Mouse) &&
                (KTInputManager.Instance.CurrentControlType != Assets.Scripts.Input.ControlType.Gaze) &&
                MenuManager.WasIncorrectInput(this.currentState == State.FirstShowing))
            {
                // Reached only with non-mouse, non-gaze input. The first-showing flag is passed to
                // MenuManager.WasIncorrectInput, and a true result pushes the controls screen on
                // top of this one.
                MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsScreen, MenuManager.TransitionType.Push);
            }
        }
    }

    protected void Finish()
    {
        // Both records are written on every finish, whatever the state.
        ProgressionManager.Instance.RecordHasWatchedGameOverview();
        ProgressionManager.Instance.RecordBeatMission(MissionManager.GAME_OVERVIEW_MISSION_ID);

        switch (this.currentState)
        {
            case State.FirstShowing:
                // In demo mode this unlock makes the verification check below pass, so the
                // verification screen is skipped.
                if (DemoManager.Instance.Settings.SkipVerificationFlow)
                {
                    logger.InfoFormat("DemoMode: {0}. Skipping verification flow by unlocking the current bomb classification.",
                       DemoManager.Instance.Settings.Mode);

                    ProgressionManager.Instance.RecordUnlockedBombClass(ManualMetaData.BOMB_CLASSIFICATION);
                }

                // On the first showing the order is verification, then the controls tutorial
                // intro, then leaving the unlock state once both are done.
                if (!ProgressionManager.Instance.HasUnlockedCurrentBombClass())
                {
                    MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.VerificationScreen, MenuManager.TransitionType.Swap);
                }
                else if (!ProgressionManager.Instance.HasCompletedControlsTutorial())
                {
                    MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialIntro, MenuManager.TransitionType.Swap);
                }
                else
                {
                    SceneManager.Instance.UnlockState.ExitTransition();
                }
                break;

            case State.LearnMore:
                // In this state the screen was pushed on top of another, so popping returns to it.
                MenuManager.Instance.PopScreen();
                break;
            case State.FromSetupRoom:
            default:
                // Selection is released before the exit transition. Any unrecognised state also
                // takes this route.
                this.ReleaseSelection();
                SceneManager.Instance.UnlockState.ExitTransition();
                break;
        }
    }
}
