/*
 * Final screen of the controls tutorial. Pressing its single button records both the tutorial and
 * its mission as completed, then starts the unlock state's exit transition. Input selection is
 * taken and released as in the other menu screens.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using UnityEngine;

public class ControlsTutorialComplete : MenuScreen
{
    protected override void Awake()
    {
        base.Awake ();

        Selectable thisSelectable = this.GetComponent<Selectable>();

        thisSelectable.Children[0].OnInteract += delegate {
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", thisSelectable.Children[0].transform);
            this.Finish ();

            return false;
        };
    }

    public override void SetupSelection()
    {
        base.SetupSelection();
        KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
        KTInputManager.Instance.SelectRootDefault (true);
    }

    public override void ReleaseSelection()
    {
        base.ReleaseSelection ();
        KTInputManager.Instance.RootSelectable = null;
    }

    protected void Finish()
    {
        // Selection is released first, so the input root is cleared before progression is saved
        // and the scene transition begins.
        this.ReleaseSelection ();

        ProgressionManager manager = ProgressionManager.Instance;
        manager.RecordHasCompletedControlsTutorial();
        manager.RecordBeatMission (MissionManager.CONTROLS_TUTORIAL_MISSION_ID);

        SceneManager.Instance.UnlockState.ExitTransition();
    }
}
