/*
 * Opening screen of the controls tutorial. Its one button plays a press sound and asks the menu
 * manager to swap to the ControlsTutorialScreen. Selection setup and release match the other menu
 * screens.
 */
using UnityEngine;

public class ControlsTutorialIntro : MenuScreen
{
    protected override void Awake()
    {
        base.Awake ();

        Selectable thisSelectable = this.GetComponent<Selectable>();

        thisSelectable.Children[0].OnInteract += delegate {
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", thisSelectable.Children[0].transform);
            this.Next ();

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
        base.ReleaseSelection();
        KTInputManager.Instance.RootSelectable = null;
    }

    protected void Next()
    {
        MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.ControlsTutorialScreen, MenuManager.TransitionType.Swap);
    }
}
