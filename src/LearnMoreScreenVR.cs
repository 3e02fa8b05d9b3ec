/*
 * Single-button VR variant. The button always calls Finish, and setting the state only changes the
 * button's label.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class LearnMoreScreenVR : LearnMoreScreen
{
    public override LearnMoreScreen.State CurrentState
    {
        get
        {
            return this.currentState;
        }
        set
        {
            this.currentState = value;

            // Each label matches where Finish leads for that state. For example, Back for
            // LearnMore, where Finish pops to the screen beneath.
            switch (this.currentState)
            {
                case LearnMoreScreen.State.FirstShowing:
                    this.NextButtonText.text = "Next";
                    break;
                case LearnMoreScreen.State.LearnMore:
                    this.NextButtonText.text = "Back";
                    break;
                case LearnMoreScreen.State.FromSetupRoom:
                    this.NextButtonText.text = "Finish";
                    break;
            }
        }
    }

    protected override void SetupButtons(Selectable buttonParent)
    {
        buttonParent.Children[0].OnInteract += delegate
        {
            MasterAudio.PlaySound3DAtTransformAndForget("titlemenupressed", buttonParent.Children[0].transform);
            this.Finish();
            return false;
        };
    }
}
