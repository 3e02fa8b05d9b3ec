/*
 * A menu screen that its single button or the Action2 input pops off the menu stack.
 * SetupSelection makes this object's Selectable the input root and selects its default child.
 * ReleaseSelection clears that root.
 */
using UnityEngine;

public class ControlsScreen : MenuScreen
{
    protected override void Awake()
    {
        base.Awake ();

        SetupButtons(GetComponent<Selectable>());
    }

    protected void SetupButtons(Selectable buttonParent)
    {
        // Back button
        buttonParent.Children[0].OnInteract += delegate {
            // Children[0] is the back button; the press sound plays at its transform before the
            // screen is popped.
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", buttonParent.Children[0].transform);
            Back ();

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

    protected override void Update()
    {
        base.Update ();

        // Action2 is only acted on while selectionActive, a flag from the base class, is set.
        if(this.selectionActive)
        {
            if (InControl.InputManager.ActiveDevice.Action2.WasPressed)
            {
                Back ();
            }
        }
    }

    protected void Back()
    {
        MenuManager.Instance.PopScreen ();
    }
}
